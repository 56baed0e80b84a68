/*
 * Extends a spectrum tuning assignment reference with the assignment's content: target resource,
 * level, vibrancy, colour tuning status, and fade and delay times. Each is stored under its own
 * property-store key, added to the base keys. Each member carries one rule for XML and one for
 * JSON. Nullable integers go through int surrogates for XML, while objects and strings go through
 * surrogates that return null when they carry nothing, so empty values are left out. HasData is
 * true when the reference or any field has data, and Clone copies the href and deep-copies the
 * nested objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    /// <summary>
    /// The XML type is named SpectrumTuningLevelAssignment, while the data contract keeps the class
    /// name. The base reference uses the opposite pairing.
    /// </summary>
    [XmlType(TypeName = "SpectrumTuningLevelAssignment")]
    [DataContract]
    public class SpectrumTuningLevelAssignmentDefinition : SpectrumTuningLevelAssignmentHyperReference
    {
        #region - Constructors -

        public SpectrumTuningLevelAssignmentDefinition() : base()
        {
        }

        public SpectrumTuningLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Href goes to the base constructor. The other values go through the setters, so each
        /// lands under its own key.
        /// </summary>
        public SpectrumTuningLevelAssignmentDefinition(string href, AssignableResourceHyperReference assignableResource, int? level, int? vibrancy, ColorTuningStatus colorTuningStatus, string fadeTime, string delayTime) : base(href)
        {
            AssignableResource = assignableResource;
            Level = level;
            Vibrancy = vibrancy;
            ColorTuningStatus = colorTuningStatus;
            FadeTime = fadeTime;
            DelayTime = delayTime;
        }

        #endregion

        #region - Properties -
        /// <summary>
        /// Serialized to JSON directly, so EmitDefaultValue = false omits it only when null; a
        /// non-null resource without data is still written. XML decides through
        /// AssignableResourceSpecified instead.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public AssignableResourceHyperReference AssignableResource { get { return GetValue<AssignableResourceHyperReference>(PropertyType.AssignableResource); } set { UpdateValue(PropertyType.AssignableResource, value); } }
        [XmlIgnore]
        public bool AssignableResourceSpecified { get { return AssignableResource != null && AssignableResource.HasData; } }
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Level { get { return GetValue<int?>(PropertyType.Level); } set { UpdateValue(PropertyType.Level, value); } }
        /// <summary>
        /// Stands in for Level in XML as a plain int. The getter reads Level.Value, so it is only
        /// read when LevelForXmlSerializerSpecified is true. Reading XML sets Level through the
        /// setter.
        /// </summary>
        [XmlElement(ElementName = "Level")]
        public int LevelForXmlSerializer { get { return Level.Value; } set { this.Level = value; } }
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified { get { return Level.HasValue; } }
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Vibrancy { get { return GetValue<int?>(PropertyType.Vibrancy); } set { UpdateValue(PropertyType.Vibrancy, value); } }
        [XmlElement(ElementName = "Vibrancy")]
        public int VibrancyForXmlSerializer { get { return Vibrancy.Value; } set { this.Vibrancy = value; } }
        [XmlIgnore]
        public bool VibrancyForXmlSerializerSpecified { get { return Vibrancy.HasValue; } }
        [XmlElement]
        public ColorTuningStatus ColorTuningStatus { get { return GetValue<ColorTuningStatus>(PropertyType.ColorTuningStatus); } set { UpdateValue(PropertyType.ColorTuningStatus, value); } }
        [XmlIgnore]
        public bool ColorTuningStatusSpecified { get { return ColorTuningStatus != null && ColorTuningStatus.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "ColorTuningStatus", EmitDefaultValue = false)]
        public ColorTuningStatus ColorTuningStatusForJsonSerializer
        {
            get
            {
                return ColorTuningStatusSpecified ? this.ColorTuningStatus : null;
            }
            set { this.ColorTuningStatus = value; }
        }
        [XmlElement]
        public string FadeTime { get { return GetValue<string>(PropertyType.FadeTime); } set { UpdateValue(PropertyType.FadeTime, value); } }
        [XmlIgnore]
        public bool FadeTimeSpecified { get { return !string.IsNullOrEmpty(FadeTime); } }
        [XmlIgnore]
        [DataMember(Name = "FadeTime", EmitDefaultValue = false)]
        public string FadeTimeForJsonSerializer
        {
            get
            {
                return FadeTimeSpecified ? FadeTime : null;
            }
            set { this.FadeTime = value; }
        }
        [XmlElement]
        public string DelayTime { get { return GetValue<string>(PropertyType.DelayTime); } set { UpdateValue(PropertyType.DelayTime, value); } }
        /// <summary>
        /// Follows the same rule as FadeTimeSpecified: null or empty delay text is treated as not
        /// set.
        /// </summary>
        [XmlIgnore]
        public bool DelayTimeSpecified { get { return !string.IsNullOrEmpty(DelayTime); } }
        [XmlIgnore]
        [DataMember(Name = "DelayTime", EmitDefaultValue = false)]
        public string DelayTimeForJsonSerializer
        {
            get
            {
                return DelayTimeSpecified ? DelayTime : null;
            }
            set { this.DelayTime = value; }
        }
        /// <summary>
        /// Level and Vibrancy count by presence, not by value. Level = 0 with everything else empty
        /// still gives true, while FadeTime = "" alone gives false.
        /// </summary>
        public override bool HasData => base.HasData || AssignableResourceSpecified || Level != null || Vibrancy != null || ColorTuningStatusSpecified || FadeTimeSpecified || DelayTimeSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// AssignableResource and ColorTuningStatus are cloned, with null staying null. Href, the
        /// integers and the immutable strings are copied as values.
        /// </summary>
        public override object Clone() => new SpectrumTuningLevelAssignmentDefinition(Href, AssignableResource == null ? null : (AssignableResourceHyperReference)AssignableResource.Clone(), Level, Vibrancy, ColorTuningStatus == null ? null : (ColorTuningStatus)ColorTuningStatus.Clone(), FadeTime, DelayTime);

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// Keeps the base keys and appends these six. Without the Concat, only the keys listed here
        /// would remain.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => base.GetAllowablePropertyTypes().Concat(new PropertyType[]
        {
            PropertyType.AssignableResource,
            PropertyType.Level,
            PropertyType.Vibrancy,
            PropertyType.ColorTuningStatus,
            PropertyType.FadeTime,
            PropertyType.DelayTime
        });

        #endregion

        #endregion
    }
}
