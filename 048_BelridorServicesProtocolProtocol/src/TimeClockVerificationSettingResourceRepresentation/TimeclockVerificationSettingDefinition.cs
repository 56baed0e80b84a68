/*
 * Describes one area's verification setting: the area it applies to, the daylight sensor it reads,
 * a light-level threshold for that sensor, the time clock it is tied to, and its own href. Each
 * property stores its value in the base property store under a PropertyType key. XML and JSON see
 * each value through separate members that skip empty values. The area, sensor and time clock
 * references count as present only when they are non-null and report data of their own. Clone
 * copies each reference through that reference's own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockVerificationSettingResourceRepresentation
{
    /// <summary>
    /// SDK contract for settings of timeclock verification method in an area, referencing the DayLightSensor and TimeClock
    /// </summary>
    [XmlType(TypeName = "TimeclockVerificationSetting")]
    [DataContract(Name= "TimeclockVerificationSetting")]
    public class TimeclockVerificationSettingDefinition : PropertyValueObjectBase
    {
        public TimeclockVerificationSettingDefinition()
        {
        }

        public TimeclockVerificationSettingDefinition(PropertyValueDictionary values) : base(values)
        {

        }

        /// <summary>
        /// Sets all five values through the setters, and any of them may be null.
        /// </summary>
        public TimeclockVerificationSettingDefinition(string href, AreaHyperReference area, SensorHyperReference daylightSensor, int? sensorLightLevelThreshold, TimeclockHyperReference timeClock)
        {
            Href = href;
            Area = area;
            DaylightSensor = daylightSensor;
            SensorLightLevelThreshold = sensorLightLevelThreshold;
            Timeclock = timeClock;
        }

        /// <summary>
        /// Unlike in UserCredentials, href is written here as an XML attribute rather than a child
        /// element, and HrefSpecified drops it when empty.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        [XmlIgnore]
        public bool HrefSpecified { get { return !string.IsNullOrEmpty(this.Href); } }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get { return HrefSpecified ? this.Href : null; }
            set { this.Href = value; }
        }

        /// <summary>
        /// Stored under the AreaHyperReference key. Key names differ from property names in this
        /// class, so GetAllowablePropertyTypes lists keys rather than property names.
        /// </summary>
        [XmlElement]
        public AreaHyperReference Area
        {
            get { return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
            set { UpdateValue(PropertyType.AreaHyperReference, value); }
        }

        /// <summary>
        /// A reference that exists but reports no data counts as absent, so an empty Area is
        /// written to neither XML nor JSON.
        /// </summary>
        [XmlIgnore]
        public bool AreaSpecified { get { return this.Area != null && this.Area.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerializer
        {
            get { return AreaSpecified ? this.Area : null; }
            set { this.Area = value; }
        }

        /// <summary>
        /// Stored under the SensorHyperReference key and follows the same presence rule as Area.
        /// </summary>
        [XmlElement]
        public SensorHyperReference DaylightSensor
        {
            get { return GetValue<SensorHyperReference>(PropertyType.SensorHyperReference); }
            set { UpdateValue(PropertyType.SensorHyperReference, value); }
        }

        [XmlIgnore]
        public bool DaylightSensorSpecified { get { return DaylightSensor != null && DaylightSensor.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "DaylightSensor", EmitDefaultValue = false)]
        public SensorHyperReference DaylightSensorForJsonSerializer
        {
            get { return DaylightSensorSpecified ? this.DaylightSensor : null; }
            set { this.DaylightSensor = value; }
        }

        /// <summary>
        /// Nullable threshold. JSON uses this member and omits null, while XML uses the
        /// non-nullable twin below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? SensorLightLevelThreshold
        {
            get { return GetValue<int?>(PropertyType.SensorLightLevelThreshold); }
            set { UpdateValue(PropertyType.SensorLightLevelThreshold, value); }
        }

        /// <summary>
        /// The getter takes .Value, so XmlSerializer may read it only while the threshold is set,
        /// which the Specified flag below ensures.
        /// </summary>
        [XmlElement(ElementName = "SensorLightLevelThreshold")]
        public int SensorLightLevelThresholdForXmlSerializer
        {
            get { return SensorLightLevelThreshold.Value; }
            set { SensorLightLevelThreshold = value; }
        }
        /// <summary>
        /// For example, a threshold of 300 is written as
        /// &lt;SensorLightLevelThreshold&gt;300&lt;/SensorLightLevelThreshold&gt;, while null
        /// writes nothing.
        /// </summary>
        [XmlIgnore]
        public bool SensorLightLevelThresholdForXmlSerializerSpecified { get { return this.SensorLightLevelThreshold.HasValue; } }

        [XmlElement]
        public TimeclockHyperReference Timeclock
        {
            get { return GetValue<TimeclockHyperReference>(PropertyType.TimeclockHyperReference); }
            set { UpdateValue(PropertyType.TimeclockHyperReference, value); }
        }

        [XmlIgnore]
        public bool TimeclockSpecified { get { return this.Timeclock != null && this.Timeclock.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "Timeclock", EmitDefaultValue = false)]
        public TimeclockHyperReference TimeclockForJsonSerializer
        {
            get { return TimeclockSpecified ? this.Timeclock : null; }
            set { this.Timeclock = value; }
        }

        /// <summary>
        /// True when the base reports data or any of the five values is present, judged by the same
        /// rules the serializers use.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       HrefSpecified ||
                       AreaSpecified ||
                       DaylightSensorSpecified ||
                       SensorLightLevelThreshold.HasValue ||
                       TimeclockSpecified;
            }
        }

        /// <summary>
        /// Deep copy: the href string and each reference are cloned when non-null, and the
        /// threshold is copied by value.
        /// </summary>
        public override object Clone()
        {
            return new TimeclockVerificationSettingDefinition(
                Href == null ? null : (string)this.Href.Clone(),
                Area == null ? null : (AreaHyperReference)this.Area.Clone(),
                DaylightSensor == null ? null : (SensorHyperReference)this.DaylightSensor.Clone(),
                SensorLightLevelThreshold,
                Timeclock == null ? null : (TimeclockHyperReference)this.Timeclock.Clone());
        }

        /// <summary>
        /// These keys match the accessors above, so adding a property means adding its key here.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.Href,
                PropertyType.AreaHyperReference,
                PropertyType.SensorHyperReference,
                PropertyType.SensorLightLevelThreshold,
                PropertyType.TimeclockHyperReference
            };
        }
    }
}
