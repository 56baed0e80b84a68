/*
 * Describes one persistent object: the protocol object type it is tied to, its persistent
 * identifier, its name and its parent's name. Each value lives in the property-value store, and
 * the parent name uses the Parent key. The object type is written as an XML attribute through a
 * string surrogate. The three strings are written as elements only when they are non-empty. JSON
 * follows the same omission rules through separate surrogate properties. Clone rebuilds the object
 * from the four values.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.PersistentObjectResourceRepresentation
{
    public class PersistentObjectDefinition : PropertyValueObjectBase
    {
        #region constructors
        public PersistentObjectDefinition()
            : base()
        {
        }
        public PersistentObjectDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Routes every argument through its setter, so the values land in the property-value store
        /// under their keys.
        /// </summary>
        public PersistentObjectDefinition(ProtocolObjectType? associatedObjectType, string persistentId, string name, string parentName) 
        {
            AssociatedObjectType = associatedObjectType;
            PersistentId = persistentId;
            Name = name;
            ParentName = parentName;
        }
        #endregion constructors

        #region properties
        [XmlIgnore]
        public ProtocolObjectType? AssociatedObjectType
        {
            get { return GetValue<ProtocolObjectType?>(PropertyType.AssociatedObjectType); }
            set { UpdateValue(PropertyType.AssociatedObjectType, value); }
        }
        /// <summary>
        /// Serialized as an attribute rather than an element. The getter returns null when the type
        /// is unset, so XmlSerializer writes no attribute and JSON omits the member.
        /// </summary>
        [XmlAttribute(AttributeName = "AssociatedObjectType")]
        [DataMember(Name = "AssociatedObjectType", EmitDefaultValue = false)]
        public String AssociatedObjectTypeForSerialization
        {
            get { return AssociatedObjectType.HasValue ? AssociatedObjectType.Value.ToIntegrationString() : null; }
            set
            {
                // A null or empty attribute value clears the type and is not parsed.
                if (string.IsNullOrEmpty(value))
                {
                    AssociatedObjectType = null;
                }
                else
                {
                    AssociatedObjectType = value.ParseIntegrationString<ProtocolObjectType>();
                }
            }
        }
        [XmlElement]
        public string PersistentId
        {
            get { return GetValue<string>(PropertyType.PersistentId); }
            set { UpdateValue(PropertyType.PersistentId, value); }
        }
        /// <summary>
        /// An empty string is treated like null, so a PersistentId of "" is neither written to XML
        /// nor to JSON.
        /// </summary>
        [XmlIgnore]
        public bool PersistentIdSpecified
        {
            get { return ((!string.IsNullOrEmpty(PersistentId)));}
        }
        [XmlIgnore]
        [DataMember(Name = "PersistentId", EmitDefaultValue = false)]
        public string PersistentIdForJsonSerialization
        {
            get { return (PersistentIdSpecified) ? PersistentId : null; }
            set { PersistentId = value; }
        }
        [XmlElement]
        public string Name
        {
            get { return GetValue<string>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }
        [XmlIgnore]
        public bool NameSpecified
        {
            get { return ((!string.IsNullOrEmpty(Name))); }
        }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerialization
        {
            get { return (NameSpecified) ? Name : null; }
            set { Name = value; }
        }
        /// <summary>
        /// The property is named ParentName but is stored under PropertyType.Parent, and that
        /// Parent key is the one listed in GetAllowablePropertyTypes.
        /// </summary>
        [XmlElement]
        public string ParentName
        {
            get { return GetValue<string>(PropertyType.Parent); }
            set { UpdateValue(PropertyType.Parent, value); }
        }
        [XmlIgnore]
        public bool ParentNameSpecified
        {
            get { return ((!string.IsNullOrEmpty(ParentName)));}
        }
        [XmlIgnore]
        [DataMember(Name = "ParentName", EmitDefaultValue = false)]
        public string ParentNameForJsonSerialization
        {
            get { return (ParentNameSpecified) ? ParentName : null; }
            set { ParentName = value; }
        }
        #endregion properties

        #region methods
        protected override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Replaces the base's allowed keys with exactly these four. The parent name uses Parent,
        /// not a separate ParentName key.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.AssociatedObjectType, PropertyType.PersistentId,PropertyType.Name,PropertyType.Parent };
        }
        /// <summary>
        /// The enum is a value type and .NET strings are immutable, so passing the current values
        /// directly gives a copy that shares nothing mutable with the original.
        /// </summary>
        public override object Clone()
        {
            return new PersistentObjectDefinition(AssociatedObjectType, PersistentId, Name, ParentName);
        }
        #endregion methods
    }
}
