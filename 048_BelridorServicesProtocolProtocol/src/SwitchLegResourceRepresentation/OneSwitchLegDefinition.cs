/*
 * Wraps one switch leg definition as a message body under a single dictionary key. The definition
 * reaches XML and JSON only when it exists and reports data, so an empty definition produces no
 * SwitchLeg element or member. Clone gives the copy its own definition instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// Value Object for use with ICommuniqueBody
    /// </summary>
    [XmlType(TypeName = "OneSwitchLeg"), DataContract(Name = "OneSwitchLeg")]
    public class OneSwitchLegDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSwitchLegDefinition() : base() {}
        public OneSwitchLegDefinition(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Stores the supplied definition, null allowed, under the SwitchLegDefinition key.
        /// </summary>
        public OneSwitchLegDefinition(SwitchLegDefinition switchLegDefinition)
        {
            SwitchLeg = switchLegDefinition;
        }

        [XmlElement]
        public SwitchLegDefinition SwitchLeg
        {
            get { return GetValue<SwitchLegDefinition>(PropertyType.SwitchLegDefinition); }
            set { UpdateValue(PropertyType.SwitchLegDefinition, value); }
        }

        [XmlIgnore]
        public bool SwitchLegSpecified
        {
            // Requires both a non-null definition and HasData, so an empty SwitchLegDefinition is
            // not written to XML.
            get { return SwitchLeg != null && SwitchLeg.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "SwitchLeg", EmitDefaultValue = false)]
        public SwitchLegDefinition SwitchLegForJsonSerializer
        {
            // Returns null unless SwitchLegSpecified holds, so EmitDefaultValue=false leaves
            // SwitchLeg out of JSON.
            get { return SwitchLegSpecified ? (SwitchLegDefinition)SwitchLeg : null; }
            set { SwitchLeg = value; }
        }

        public override bool HasData
        {
            get 
            {
                return
                    base.HasData ||
                    (SwitchLeg != null && SwitchLeg.HasData);
            }
        }

        public override object Clone()
        {
            // A null definition is kept as null; otherwise the clone holds a separate copy.
            return new OneSwitchLegDefinition(SwitchLeg == null ? null : (SwitchLegDefinition)SwitchLeg.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.SwitchLegDefinition };
        }
    }
}
