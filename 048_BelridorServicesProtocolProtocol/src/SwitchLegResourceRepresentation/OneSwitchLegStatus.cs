/*
 * Wraps one switch leg status as a message body under a single dictionary key. The status is
 * serialised to XML and JSON only when it exists and has data, and HasData follows the same rule.
 * Clone copies the status into the new body.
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
    [XmlType, DataContract]
    public class OneSwitchLegStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSwitchLegStatus() : base() {}
        public OneSwitchLegStatus(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Stores the given status, null allowed, through the property setter.
        /// </summary>
        public OneSwitchLegStatus(SwitchLegStatus switchLegStatus)
        {
            SwitchLegStatus = switchLegStatus;
        }

        [XmlElement]
        public SwitchLegStatus SwitchLegStatus
        {
            get { return GetValue<SwitchLegStatus>(PropertyType.SwitchLegStatus); }
            set { UpdateValue(PropertyType.SwitchLegStatus, value); }
        }

        [XmlIgnore]
        public bool SwitchLegStatusSpecified
        {
            // The null check must run first, since HasData is read only on a present status.
            get { return SwitchLegStatus != null && SwitchLegStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "SwitchLegStatus", EmitDefaultValue = false)]
        public SwitchLegStatus SwitchLegStatusForJsonSerializer
        {
            // Returns null for a missing or empty status, so JSON leaves SwitchLegStatus out.
            get { return SwitchLegStatusSpecified ? (SwitchLegStatus)SwitchLegStatus : null; }
            set { SwitchLegStatus = value; }
        }

        public override bool HasData
        {
            get 
            {
                return 
                    base.HasData || 
                    SwitchLegStatusSpecified;
            }
        }

        public override object Clone()
        {
            // A null status stays null; otherwise the new body gets its own cloned status.
            return new OneSwitchLegStatus(SwitchLegStatus == null ? null : (SwitchLegStatus)SwitchLegStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
            { 
                PropertyType.SwitchLegStatus
            };
        }
    }
}
