/*
 * Wraps a single verification setting as a message body. The setting sits in the property store
 * under the TimeclockVerificationSettingDefinition key. It reaches XML as a
 * TimeclockVerificationSetting element and JSON as a member of the same name. An inner setting
 * that is null or reports no data counts as absent, both for serialization and for HasData.
 */
using System.Collections.Generic;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockVerificationSettingResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockVerificationSettingResourceRepresentation
{
    /// <summary>
    /// SDK contract for one settings of timeclock verification method in an area
    /// </summary>
    [XmlType(TypeName = "OneTimeclockVerificationSetting")]
    [DataContract(Name= "OneTimeclockVerificationSetting")]
    public class OneTimeclockVerificationSettingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneTimeclockVerificationSettingDefinition() { }

        public OneTimeclockVerificationSettingDefinition(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Stores the given setting as it is, without copying it; Clone passes a fresh copy here.
        /// </summary>
        public OneTimeclockVerificationSettingDefinition(TimeclockVerificationSettingDefinition TimeclockVerificationSettingDefinition)
        {
            TimeclockVerificationSetting = TimeclockVerificationSettingDefinition;
        }

        [XmlElement]
        public TimeclockVerificationSettingDefinition TimeclockVerificationSetting
        {
            get { return GetValue<TimeclockVerificationSettingDefinition>(PropertyType.TimeclockVerificationSettingDefinition); }
            set { UpdateValue(PropertyType.TimeclockVerificationSettingDefinition, value); }
        }

        /// <summary>
        /// Defers to the inner setting's HasData, so a setting whose fields are all empty is left
        /// out of XML and JSON alike.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockVerificationSettingSpecified { get { return this.TimeclockVerificationSetting != null && this.TimeclockVerificationSetting.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "TimeclockVerificationSetting", EmitDefaultValue = false)]
        public TimeclockVerificationSettingDefinition TimeclockVerificationSettingForJsonSerializer
        {
            // Returns null when the setting is absent so that EmitDefaultValue = false omits it.
            get { return TimeclockVerificationSettingSpecified ? this.TimeclockVerificationSetting : null; }
            set { this.TimeclockVerificationSetting = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       TimeclockVerificationSettingSpecified;
            }
        }

        /// <summary>
        /// Deep copy through the inner setting's Clone, where a null setting stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneTimeclockVerificationSettingDefinition(
                TimeclockVerificationSetting == null ? null : (TimeclockVerificationSettingDefinition)this.TimeclockVerificationSetting.Clone());
        }

        /// <summary>
        /// A single key that matches the accessor above.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.TimeclockVerificationSettingDefinition
            };
        }
    }
}
