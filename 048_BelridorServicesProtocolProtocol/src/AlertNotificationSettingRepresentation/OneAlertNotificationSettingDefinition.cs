/*
 * Wraps a single alert notification setting as a message body, storing it in the property
 * dictionary under one key. The setting is written to XML only when it is non-null and has data.
 * The JSON view returns null otherwise, so EmitDefaultValue=false omits it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertNotificationSettingRepresentation
{
    [XmlType("OneAlertNotificationSetting")]
    [DataContract(Name = "OneAlertNotificationSetting")]
    public class OneAlertNotificationSettingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneAlertNotificationSettingDefinition()
        {
        }

        public OneAlertNotificationSettingDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the given setting as it is; Clone passes in an already cloned setting, so the
        /// copy owns its own instance.
        /// </summary>
        public OneAlertNotificationSettingDefinition(AlertNotificationSettingDefinition alertNotificationSetting)
        {
            AlertNotificationSetting = alertNotificationSetting;
        }

        [XmlElement]
        public AlertNotificationSettingDefinition AlertNotificationSetting
        {
            get { return GetValue<AlertNotificationSettingDefinition>(PropertyType.AlertNotificationSetting); }
            set { UpdateValue(PropertyType.AlertNotificationSetting, value); }
        }

        [XmlIgnore]
        public bool AlertNotificationSettingSpecified => AlertNotificationSetting != null && AlertNotificationSetting.HasData;

        [XmlIgnore]
        [DataMember(Name = "AlertNotificationSetting", EmitDefaultValue = false)]
        public AlertNotificationSettingDefinition AlertNotificationSettingForJsonSerializer
        {
            get { return AlertNotificationSettingSpecified ? AlertNotificationSetting : null; }
            set { AlertNotificationSetting = value; }
        }

        /// <summary>
        /// A setting that is attached but has no data does not count, so a wrapper around an empty
        /// setting reports no data.
        /// </summary>
        public override bool HasData => base.HasData || AlertNotificationSettingSpecified;

        /// <summary>
        /// Deep copies the inner setting through its Clone, or keeps null when none is set.
        /// </summary>
        public override object Clone()
        {
            return new OneAlertNotificationSettingDefinition(AlertNotificationSetting == null ? null : (AlertNotificationSettingDefinition)AlertNotificationSetting.Clone());
        }

        /// <summary>
        /// Only this single key is allowed; the base's keys are not added.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.AlertNotificationSetting
                };
        }
    }
}
