/*
 * Extends a white tuning level assignment reference with the zone it targets, fade and delay text,
 * and the white tuning level. Each is stored under its own key, added to the base keys. XML writes
 * each field according to its Specified check. JSON writes Zone directly and the others through
 * surrogates that return null when empty, so EmitDefaultValue = false drops them. HasData is true
 * when the reference or any field carries data, and Clone copies the href and deep-copies the zone
 * and level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    /// <summary>
    /// The XML type is named WhiteTuningLevelAssignment, while the data contract takes the class
    /// name. The base reference pairs the names the other way.
    /// </summary>
    [XmlType(TypeName = "WhiteTuningLevelAssignment")]
    [DataContract]
    public class WhiteTuningLevelAssignmentDefinition : WhiteTuningLevelAssignmentHyperReference
    {
        #region - Constructors -

        public WhiteTuningLevelAssignmentDefinition() : base()
        {
        }

        public WhiteTuningLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Href goes to the base constructor. The other values go through setters into their keys.
        /// </summary>
        public WhiteTuningLevelAssignmentDefinition(string href, ZoneHyperReference zone, string fade, string delay, WhiteTuningLevel whiteTuningLevel) : base(href)
        {
            Zone = zone;
            Fade = fade;
            Delay = delay;
            WhiteTuningLevel = whiteTuningLevel;
        }

        #endregion

        #region - Properties -
        /// <summary>
        /// JSON omits the zone only when it is null, so a non-null zone without data is still
        /// written there. XML skips such a zone via ZoneSpecified.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public ZoneHyperReference Zone { get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); } set { UpdateValue(PropertyType.ZoneHyperReference, value); } }
        [XmlIgnore]
        public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }
        [XmlElement]
        public string Fade { get { return GetValue<string>(PropertyType.Fade); } set { UpdateValue(PropertyType.Fade, value); } }
        /// <summary>
        /// Null or "" counts as unset, so no empty Fade element or member is written. The text is
        /// stored as given and not parsed.
        /// </summary>
        [XmlIgnore]
        public bool FadeSpecified { get { return !string.IsNullOrEmpty(Fade); } }
        [XmlIgnore]
        [DataMember(Name = "Fade", EmitDefaultValue = false)]
        public string FadeForJsonSerializer
        {
            get
            {
                return FadeSpecified ? Fade : null;
            }
            set { this.Fade = value; }
        }

        [XmlElement]
        public string Delay { get { return GetValue<string>(PropertyType.Delay); } set { UpdateValue(PropertyType.Delay, value); } }
        /// <summary>
        /// Applies to Delay the same rule that FadeSpecified applies to Fade.
        /// </summary>
        [XmlIgnore]
        public bool DelaySpecified { get { return !string.IsNullOrEmpty(Delay); } }
        [XmlIgnore]
        [DataMember(Name = "Delay", EmitDefaultValue = false)]
        public string DelayForJsonSerializer
        {
            get
            {
                return DelaySpecified ? Delay : null;
            }
            set { this.Delay = value; }
        }
        [XmlElement]
        public WhiteTuningLevel WhiteTuningLevel { get { return GetValue<WhiteTuningLevel>(PropertyType.WhiteTuningLevel); } set { UpdateValue(PropertyType.WhiteTuningLevel, value); } }
        /// <summary>
        /// False for null and for a level with no data. It controls the XML element and, through
        /// the surrogate, the JSON member.
        /// </summary>
        [XmlIgnore]
        public bool WhiteTuningLevelSpecified { get { return WhiteTuningLevel != null && WhiteTuningLevel.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevel", EmitDefaultValue = false)]
        public WhiteTuningLevel WhiteTuningLevelForJsonSerializer
        {
            get
            {
                return WhiteTuningLevelSpecified ? this.WhiteTuningLevel : null;
            }
            set { this.WhiteTuningLevel = value; }
        }
        /// <summary>
        /// For example, a definition with only a Fade value set has data. One with Fade = "" and a
        /// zone without data has none unless the base reports some.
        /// </summary>
        public override bool HasData => base.HasData || ZoneSpecified || FadeSpecified || DelaySpecified || WhiteTuningLevelSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Zone and WhiteTuningLevel are cloned, with null staying null. Href and the strings are
        /// copied as values.
        /// </summary>
        public override object Clone() => new WhiteTuningLevelAssignmentDefinition(Href, Zone == null ? null : (Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation.ZoneHyperReference)this.Zone.Clone(), Fade, Delay, WhiteTuningLevel == null ? null : (WhiteTuningLevel)this.WhiteTuningLevel.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// Appends four keys to those of the base reference rather than replacing them.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => base.GetAllowablePropertyTypes().Concat(new PropertyType[4]
        {
            PropertyType.ZoneHyperReference,
            PropertyType.Fade,
            PropertyType.Delay,
            PropertyType.WhiteTuningLevel
        });

        #endregion

        #endregion
    }
}
