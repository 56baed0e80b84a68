/*
 * Holds spectrum-tuning settings: optional level and vibrancy integers, a color-tuning status, and
 * delay and fade times kept as strings. All of them live in the base property store. The nullable
 * integers go to JSON directly through DataMember. XmlSerializer instead writes non-nullable int
 * wrappers, and each wrapper is gated by a matching Specified flag, so its Value is only read when
 * a value exists. The status and the time strings use the same Specified pattern in XML. They also
 * have JSON accessors that return null, so absent or empty values are omitted. HasData is true
 * when any one of the five settings is present.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class SpectrumTuningLevelParameters : PropertyValueObjectBase
    {
        public SpectrumTuningLevelParameters()
        {
        }

        public SpectrumTuningLevelParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Casting null selects the dictionary overload ahead of this one, and then each argument
        /// is written through its property setter.
        /// </summary>
        public SpectrumTuningLevelParameters(int? level, int? vibrancy, ColorTuningStatus colorTuningStatus, string delayTime, string fadeTime)
            : this((PropertyValueDictionary)null)
        {
            this.Level = level;
            this.Vibrancy = vibrancy;
            this.ColorTuningStatus = colorTuningStatus;
            this.DelayTime = delayTime;
            this.FadeTime = fadeTime;
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Level
        {
            get { return this.GetValue<int?>(PropertyType.Level); }
            set { this.UpdateValue(PropertyType.Level, value); }
        }

        [XmlElement(ElementName = ProtocolResourceTypeNames.Level)]
        public int LevelForXmlSerializer
        {
            // Reading Value on a null Level throws, so this getter depends on XmlSerializer first
            // checking LevelForXmlSerializerSpecified, which follows the name + Specified
            // convention.
            get { return this.Level.Value; }
            // Assigning an int stores a non-null Level, so any Level element read from XML marks
            // the level as present.
            set { this.Level = value; }
        }

        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified
        {
            // XmlSerializer pairs this flag with LevelForXmlSerializer by name, so a null Level
            // writes no element.
            get { return this.Level != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Vibrancy
        {
            get { return this.GetValue<int?>(PropertyType.Vibrancy); }
            set { this.UpdateValue(PropertyType.Vibrancy, value); }
        }

        [XmlElement(ElementName = ProtocolResourceTypeNames.Vibrancy)]
        public int VibrancyForXmlSerializer
        {
            // This getter relies on VibrancyForXmlSerializerSpecified in the same way, since Value
            // throws when Vibrancy is null.
            get { return this.Vibrancy.Value; }
            set { this.Vibrancy = value; }
        }

        [XmlIgnore]
        public bool VibrancyForXmlSerializerSpecified
        {
            // A null Vibrancy leaves the Vibrancy element out of the XML.
            get { return this.Vibrancy != null; }
        }

        [XmlElement]
        public ColorTuningStatus ColorTuningStatus
        {
            get { return GetValue<ColorTuningStatus>(PropertyType.ColorTuningStatus); }
            set { this.UpdateValue(PropertyType.ColorTuningStatus, value); }
        }

        [XmlIgnore]
        public bool ColorTuningStatusSpecified
        {
            // A non-null status with no data of its own counts as absent in XML, in JSON and in
            // HasData.
            get { return this.ColorTuningStatus != null && this.ColorTuningStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.ColorTuningStatus, EmitDefaultValue = false)]
        public ColorTuningStatus ColorTuningStatusForJsonSerializer
        {
            get { return this.ColorTuningStatusSpecified ? this.ColorTuningStatus : null; }
            set { this.ColorTuningStatus = value; }
        }

        [XmlElement]
        public string DelayTime
        {
            get { return GetValue<string>(PropertyType.DelayTime); }
            set { this.UpdateValue(PropertyType.DelayTime, value); }
        }

        [XmlIgnore]
        public bool DelayTimeSpecified
        {
            // Empty text counts as unset, so an empty delay is omitted from both formats and adds
            // nothing to HasData.
            get { return !String.IsNullOrEmpty(this.DelayTime); }

        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.DelayTime, EmitDefaultValue = false)]
        public string DelayTimeForJsonSerializer
        {
            get { return this.DelayTimeSpecified ? this.DelayTime : null; }
            set { this.DelayTime = value; }
        }

        [XmlElement]        
        public string FadeTime
        {
            get { return GetValue<string>(PropertyType.FadeTime); }
            set { this.UpdateValue(PropertyType.FadeTime, value); }
        }

        [XmlIgnore]
        public bool FadeTimeSpecified
        {
            // Empty text is treated as unset here too.
            get { return !String.IsNullOrEmpty(this.FadeTime); }
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.FadeTime, EmitDefaultValue = false)]
        public string FadeTimeForJsonSerializer
        {
            get { return this.FadeTimeSpecified ? this.FadeTime : null; }
            set { this.FadeTime = value; }
        }

        public override bool HasData
        {
            get
            {
                // Level and Vibrancy count when non-null, so 0 counts as data, while the status
                // and the two strings count only through their Specified checks.
                return base.HasData ||
                    Level != null ||
                    Vibrancy != null ||
                    this.ColorTuningStatusSpecified ||
                    this.DelayTimeSpecified ||
                    this.FadeTimeSpecified;
            }
        }

        public override object Clone()
        {
            // The integers are nullable values and are copied, and each time string is cloned only
            // when it is non-null.
            return new SpectrumTuningLevelParameters(this.Level, this.Vibrancy, this.ColorTuningStatus == null ? null : (ColorTuningStatus)this.ColorTuningStatus.Clone(), this.DelayTime == null ? null : (string)this.DelayTime.Clone(), this.FadeTime == null ? null : (string)this.FadeTime.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The five keys match the ones the five property accessors use.
            return new[] { PropertyType.Level, PropertyType.Vibrancy, PropertyType.ColorTuningStatus, PropertyType.DelayTime, PropertyType.FadeTime };
        }
    }
}
