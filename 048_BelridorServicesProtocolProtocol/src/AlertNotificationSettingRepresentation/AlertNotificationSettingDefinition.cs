/*
 * Holds one alert notification setting for an area: an area reference, an alert type and a
 * frequency. All three live in the base class's property dictionary under PropertyType keys rather
 * than in fields. Each value has a second view for the serializers. XmlSerializer reads the
 * Specified flag and the string forms. DataContract JSON reads properties that return null when a
 * value is empty, so EmitDefaultValue=false leaves them out.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertNotificationSettingRepresentation
{
    [XmlType("AlertNotificationSetting")]
    [DataContract(Name = "AlertNotificationSetting")]
    public class AlertNotificationSettingDefinition : IdHyperReferenceBase
    {
        public AlertNotificationSettingDefinition()
        {
        }
        public AlertNotificationSettingDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }
        /// <summary>
        /// Sets Href and the three values through their setters, so each lands in the property
        /// dictionary; Clone relies on this constructor to build its copy.
        /// </summary>
        public AlertNotificationSettingDefinition(string href, AreaHyperReference area, AlertTypes? alertType, UserNotificationFrequency? frequency)
        {
            Href = href;
            Area = area;
            AlertType = alertType;
            Frequency = frequency;
        }
        [XmlElement]
        public AreaHyperReference Area
        {
            get { return GetValue<AreaHyperReference>(PropertyType.Area); }
            set { UpdateValue(PropertyType.Area, value); }
        }

        /// <summary>
        /// Follows XmlSerializer's Specified convention: the Area element is written only when the
        /// reference is non-null and itself reports data, so an empty reference is omitted instead
        /// of written as a bare element.
        /// </summary>
        [XmlIgnore]
        public bool AreaSpecified => Area != null && Area.HasData;

        [XmlIgnore]
        [DataMember(Name="Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerialization
        {
            get { return AreaSpecified ? Area : null; }
            set { Area = value; }
        }

        [XmlIgnore]
        public AlertTypes? AlertType
        {
            get { return GetValue<AlertTypes?>(PropertyType.AlertType); }
            set { UpdateValue(PropertyType.AlertType, value); }
        }

        /// <summary>
        /// The enum is exchanged as the string from ToIntegrationString and read back with
        /// ParseIntegrationString; a null or empty string sets AlertType to null without parsing.
        /// </summary>
        [XmlElement(ElementName = "AlertType")]
        [DataMember(Name = "AlertType", EmitDefaultValue = false)]
        public string AlertTypeForSerialization
        {
            get { return AlertType == null ? null : AlertType.Value.ToIntegrationString(); }
            set { AlertType = string.IsNullOrEmpty(value) ? (AlertTypes?)null : value.ParseIntegrationString<AlertTypes>(); }
        }

        [XmlIgnore]
        public UserNotificationFrequency? Frequency
        {
            get { return GetValue<UserNotificationFrequency?>(PropertyType.Frequency); }
            set { UpdateValue(PropertyType.Frequency, value); }
        }

        /// <summary>
        /// Same string mapping as AlertTypeForSerialization, applied to Frequency.
        /// </summary>
        [XmlElement(ElementName = "Frequency")]
        [DataMember(Name = "Frequency", EmitDefaultValue = false)]
        public string NotificationFreqForSerialization
        {
            get { return Frequency == null ? null : Frequency.Value.ToIntegrationString(); }
            set { Frequency = string.IsNullOrEmpty(value) ? (UserNotificationFrequency?)null : value.ParseIntegrationString<UserNotificationFrequency>(); }
        }

        /// <summary>
        /// True when the base has data or any of Href, a data-bearing Area, AlertType or Frequency
        /// is set; a setting whose only value is an empty Area counts as having no data.
        /// </summary>
        public override bool HasData => base.HasData || HrefSpecified || AreaSpecified || AlertType.HasValue || Frequency.HasValue;

        /// <summary>
        /// Area is copied through its own Clone, so the copy does not share the area reference with
        /// the original; the nullable enums are values and copy directly.
        /// </summary>
        public override object Clone()
        {
            return new AlertNotificationSettingDefinition(Href == null ? null : (string)Href.Clone(),
                Area == null ? null : Area == null ? null : (AreaHyperReference)Area.Clone(), AlertType, Frequency);
        }

        /// <summary>
        /// Extends the base's allowed keys with the three keys this class reads and writes through
        /// GetValue and UpdateValue.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
                new PropertyType[]
                {
                    PropertyType.Area, PropertyType.AlertType, PropertyType.Frequency
                }
                );
        }

    }
}
