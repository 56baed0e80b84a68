/*
 * Wraps one switch leg group status as a message body stored under a single dictionary key. A
 * status that is missing, or present but without data, is left out of XML through the Specified
 * flag and out of JSON through a null member. HasData reuses that same test, and Clone copies the
 * status rather than sharing it.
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
    public class OneSwitchLegGroupStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSwitchLegGroupStatus() : base() {}
        public OneSwitchLegGroupStatus(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Sets the status through the property so it is stored under the SwitchLegGroupStatus key.
        /// </summary>
        public OneSwitchLegGroupStatus(SwitchLegGroupStatus switchLegGroupStatus)
        {
            SwitchLegGroupStatus = switchLegGroupStatus;
        }

        [XmlElement]
        public SwitchLegGroupStatus SwitchLegGroupStatus
        {
            get { return GetValue<SwitchLegGroupStatus>(PropertyType.SwitchLegGroupStatus); }
            set { UpdateValue(PropertyType.SwitchLegGroupStatus, value); }
        }

        [XmlIgnore]
        public bool SwitchLegGroupStatusSpecified
        {
            // Both conditions are needed: the null test guards the HasData call, and HasData keeps
            // an empty status from being written.
            get { return SwitchLegGroupStatus != null && SwitchLegGroupStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "SwitchLegGroupStatus", EmitDefaultValue = false)]
        public SwitchLegGroupStatus SwitchLegGroupStatusForJsonSerializer
        {
            // Null whenever the Specified test fails, which lets EmitDefaultValue=false drop the
            // JSON member.
            get { return SwitchLegGroupStatusSpecified ? (SwitchLegGroupStatus)SwitchLegGroupStatus : null; }
            set { SwitchLegGroupStatus = value; }
        }

        public override bool HasData
        {
            get 
            {
                // Reuses the Specified test, so an empty group status counts as no data for this
                // body too.
                return 
                    base.HasData || 
                    SwitchLegGroupStatusSpecified;
            }
        }

        public override object Clone()
        {
            // Keeps null as null; a present status is cloned so the copy owns its own instance.
            return new OneSwitchLegGroupStatus(SwitchLegGroupStatus == null ? null : (SwitchLegGroupStatus)SwitchLegGroupStatus.Clone());
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
			{ 
                PropertyType.SwitchLegGroupStatus 
			};
        }
    }
}
