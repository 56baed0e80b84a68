/*
 * Defines the contract every engraving node shares: writing itself under a given XML parent, and
 * cloning. BaseObjectNode supplies an id and a name. By default its Key falls back to DisplayName,
 * which in turn falls back to ObjectName. A subclass that overrides DisplayName therefore also
 * changes Key, unless it overrides Key as well.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Interface for all engraving objects</summary>
    public partial interface INodeObject : ICloneable
    {
        /// <summary>To write node information to engraving xml</summary>
        /// <param name="parentNode">Parent node to which the information will be written to</param>
        void WriteToExport(XmlNode parentNode);
    }

    /// <summary>Abstract class for all engraving objects</summary>
    [Serializable]
    public abstract class BaseObjectNode : INodeObject
    {
        //Read-Only
        /// <summary>Integer id of the object</summary>
        [IgnoreDataMember]
        public virtual Int64 Id { get; protected set; }

        /// <summary>Key that used to identify each object uniquely</summary>
        [IgnoreDataMember]
        public virtual string Key { get { return DisplayName; } }

        /// <summary>Name of the object</summary>
        public virtual string ObjectName { get; set; }

        /// <summary>To get display name of this object</summary>
        [IgnoreDataMember]
        public virtual string DisplayName { get { return ObjectName; } }

        /// <summary>Implementing clone method</summary>
        public Object Clone()
        {
            // Clone makes a deep copy by serializing the whole object graph into memory and
            // reading it back. Every object reachable from the node must be marked serializable,
            // or Serialize throws.
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memStream, this);
                // The stream is rewound after writing; without this, Deserialize would start at
                // the end of the data and fail.
                memStream.Position = 0;
                // The result is a new graph of objects that shares no references with the
                // original.
                return binaryFormatter.Deserialize(memStream);
            }
        }

        /// <summary>To write node info to engraving xml</summary>
        /// <param name="parentNode">Parent node to which it will be written to</param>
        public abstract void WriteToExport(XmlNode parentNode);
    }
}
