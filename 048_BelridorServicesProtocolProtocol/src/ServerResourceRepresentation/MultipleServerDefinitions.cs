/*
 * Wraps a list of server definitions as a message body, kept under the ServerDefinitions key of
 * the keyed value store. Both constructors and Initialize call CreateCollections, so Servers
 * starts as an empty list rather than null. An empty list gives a false Specified flag, a null
 * JSON member and no HasData, so it is left out of both XML and JSON output.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "MultipleServers")]
    [DataContract(Name = "MultipleServers")]
    public class MultipleServerDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Routes through the keyed constructor with null, so the empty list is created there.
        /// </summary>
        public MultipleServerDefinitions()
            : this(null)
        {
        }

        public MultipleServerDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "Server")]
        public List<ServerDefinition> Servers
        {
            get { return GetValue<List<ServerDefinition>>(PropertyType.ServerDefinitions); }
            set { UpdateValue(PropertyType.ServerDefinitions, value); }
        }

        [XmlIgnore]
        public bool ServersSpecified
        {
            // Relies on Servers being non-null, which CreateCollections ensures unless a caller
            // stores null.
            get { return Servers.Count > 0; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Servers", EmitDefaultValue = false)]
        public List<ServerDefinition> ServersForJsonSerialization
        {
            // Gives null for an empty list so DataContract serialization skips the member.
            get { return ServersSpecified ? Servers : null; }
            set { Servers = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ServersSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            var clone = new MultipleServerDefinitions();
            // Clones each server into the new object's list. Each copy keeps its Href and Type and
            // is a separate object.
            this.Servers.ForEach(areaDefinition => clone.Servers.Add((ServerDefinition)areaDefinition.Clone()));
            return clone;
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Allows only ServerDefinitions and leaves out the base set.
            return new[] { PropertyType.ServerDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Creates the empty list again after base initialisation.
            CreateCollections();
        }

        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            Servers = new List<ServerDefinition>();
        }

        #endregion
    }
}
