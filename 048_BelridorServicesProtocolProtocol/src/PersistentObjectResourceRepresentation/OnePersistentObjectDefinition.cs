/*
 * Wraps a single persistent-object definition as a message body stored under one property key. The
 * inner definition counts as specified only when it is non-null and has data, and the JSON
 * surrogate follows the same rule, so an empty definition is omitted in both XML and JSON. Clone
 * copies the inner definition deeply.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PersistentObjectResourceRepresentation
{
    public class OnePersistentObjectDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        public OnePersistentObjectDefinition()
            : base()
        {
        }
        public OnePersistentObjectDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }
        public OnePersistentObjectDefinition(PersistentObjectDefinition persistentObjectDefinition)
        {
            PersistentObject = persistentObjectDefinition;
        }
        #endregion constructors

        #region properties
        [XmlElement]
        public PersistentObjectDefinition PersistentObject
        {
            get { return GetValue<PersistentObjectDefinition>(PropertyType.PersistentObjectDefinition); }
            set { UpdateValue(PropertyType.PersistentObjectDefinition, value); }
        }
        /// <summary>
        /// Both checks must pass: a null definition and a definition whose HasData is false are
        /// both treated as absent.
        /// </summary>
        [XmlIgnore]
        public bool PersistentObjectSpecified
        {
            get { return ((PersistentObject != null) && (PersistentObject.HasData)); }
        }
        /// <summary>
        /// Mirrors PersistentObjectSpecified for DataContract output. The getter returns null so
        /// EmitDefaultValue = false leaves the member out, and the setter stores whatever JSON
        /// supplies.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PersistentObject", EmitDefaultValue = false)]
        public PersistentObjectDefinition PersistentObjectForJsonSerializer
        {
            get { return (PersistentObjectSpecified) ? PersistentObject : null; }
            set { PersistentObject = value; }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// A null definition stays null, and otherwise the definition's own Clone supplies the
        /// copy.
        /// </summary>
        public override object Clone()
        {
            return new OnePersistentObjectDefinition(PersistentObject == null ? null : (PersistentObjectDefinition)PersistentObject.Clone());
        }
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PersistentObjectDefinition };
        }
        #endregion methods
    }
}
