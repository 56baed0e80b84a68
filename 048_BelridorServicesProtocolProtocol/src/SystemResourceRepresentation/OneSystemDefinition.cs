/*
 * Wraps one SystemDefinition as a message body, published under the type and contract name
 * "OneSystem". The value sits in the base property store under the SystemDefinition key but
 * appears as the System member. SystemSpecified decides whether the XML element is written. The
 * data-contract property returns null for an empty definition, so that member is left out. HasData
 * and Clone use the same check and the definition's own HasData and Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "OneSystem")]
    [DataContract(Name = "OneSystem")]
    public class OneSystemDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemDefinition"/> class.
        /// </summary>
        public OneSystemDefinition() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemDefinition"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public OneSystemDefinition(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemDefinition"/> class.
        /// </summary>
        /// <param name="systemDefinition">The system definition.</param>
        public OneSystemDefinition(SystemDefinition systemDefinition)
        {
            // Assigns through the System setter, so the definition is stored under the
            // SystemDefinition key.
            this.System = systemDefinition;
        }

        [XmlElement]
        public SystemDefinition System
        {
            // The store key is SystemDefinition even though the property and serialized member are
            // named System.
            get { return GetValue<SystemDefinition>(PropertyType.SystemDefinition); }
            set { UpdateValue(PropertyType.SystemDefinition, value); }
        }


        [XmlIgnore]
        public bool SystemSpecified
        {
            // Null and a definition with no data are treated alike: both suppress the System
            // element and member.
            get { return System != null && System.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "System")]
        public SystemDefinition SystemForJsonSerializer
        {
            // Null is omitted by EmitDefaultValue = false, keeping empty definitions out of
            // data-contract output.
            get { return SystemSpecified ? System : null; }
            set { System = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasData
        {
            // The wrapper has data if the store does or the definition is specified; an empty
            // definition adds nothing.
            get { return base.HasData || SystemSpecified; }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Deep copy via SystemDefinition.Clone; a missing definition stays null in the copy.
            return new OneSystemDefinition(this.System == null ? null : (SystemDefinition)this.System.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Declares only the SystemDefinition key for this type's store.
            return new PropertyType[] { PropertyType.SystemDefinition };
        }

    }
}
