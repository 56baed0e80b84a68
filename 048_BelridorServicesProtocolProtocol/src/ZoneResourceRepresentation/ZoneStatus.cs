/*
 * Reports the current state of one zone: its reference, light level, high- and low-end trims,
 * climate properties, color tuning status and vibrancy. All values sit in the base property store
 * keyed by PropertyType, and each has XML and JSON companions that leave out empty or null values.
 * The static name helpers gather status property names from this class, HvacStatusProperties and
 * ColorTuningStatus into one read-only list. One list is built for general use and one for
 * subscriptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ZoneStatus : PropertyValueObjectBase
    {
        public ZoneStatus()
        {
        }

        public ZoneStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Creates a status that names only the zone; every other value starts null, so HasData
        /// then depends only on the zone and the base.
        /// </summary>
        public ZoneStatus(ZoneHyperReference zone) : this(zone, null, null, null, null, null, null)
        {
        }   

        public ZoneStatus(
            ZoneHyperReference zone, 
            string level, 
            string highEndTrim, 
            string lowEndTrim, 
            HvacStatusProperties hvac, 
            ColorTuningStatus colorTuningStatus,
            int? vibrancy
            )
        {
            Zone = zone;
            Level = level;
            HighEndTrim = highEndTrim;
            LowEndTrim = lowEndTrim;
            Hvac = hvac;
            ColorTuningStatus = colorTuningStatus;
            Vibrancy = vibrancy;
        }

        /// <summary>
        /// Stored under the ZoneHyperReference key, not the Zone key that the white-tuning request
        /// uses.
        /// </summary>
        [XmlElement]
        public ZoneHyperReference Zone { get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); } set { UpdateValue(PropertyType.ZoneHyperReference, value); } }
        [XmlIgnore] public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public ZoneHyperReference ZoneForJsonSerializer { get { return ZoneSpecified ? Zone : null; } set { Zone = value; } }

        /// <summary>
        /// Level and the two trims are strings marked StatusProperty(true), which Zone, Hvac and
        /// ColorTuningStatus are not. An empty string counts as unspecified, so it is left out of
        /// both XML and JSON just as null is.
        /// </summary>
        [XmlElement]
        [Annotation.StatusProperty(true)]
        public string Level { get { return GetValue<string>(PropertyType.Level); } set { UpdateValue(PropertyType.Level, value); } }
        [XmlIgnore] public bool LevelSpecified { get { return !string.IsNullOrEmpty(Level); } }
        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public string LevelForJsonSerializer { get { return LevelSpecified ? Level : null; } set { Level = value; } }

        [XmlElement]
        [Annotation.StatusProperty(true)]
        public string HighEndTrim { get { return GetValue<string>(PropertyType.HighEndTrim); } set { UpdateValue(PropertyType.HighEndTrim, value); } }
        [XmlIgnore] public bool HighEndTrimSpecified { get { return !string.IsNullOrEmpty(HighEndTrim); } }
        [XmlIgnore]
        [DataMember(Name = "HighEndTrim", EmitDefaultValue = false)]
        public string HighEndTrimForJsonSerializer { get { return HighEndTrimSpecified ? HighEndTrim : null; } set { HighEndTrim = value; } }

        [XmlElement]
        [Annotation.StatusProperty(true)]
        public string LowEndTrim { get { return GetValue<string>(PropertyType.LowEndTrim); } set { UpdateValue(PropertyType.LowEndTrim, value); } }
        [XmlIgnore] public bool LowEndTrimSpecified { get { return !string.IsNullOrEmpty(LowEndTrim); } }
        [XmlIgnore]
        [DataMember(Name = "LowEndTrim", EmitDefaultValue = false)]
        public string LowEndTrimForJsonSerializer { get { return LowEndTrimSpecified ? LowEndTrim : null; } set { LowEndTrim = value; } }

        /// <summary>
        /// A nested object counts only when it reports HasData, so a climate block that exists but
        /// is empty is not written.
        /// </summary>
        [XmlElement]
        public HvacStatusProperties Hvac { get { return GetValue<HvacStatusProperties>(PropertyType.HvacStatusProperties); } set { UpdateValue(PropertyType.HvacStatusProperties, value); } }
        [XmlIgnore] public bool HvacSpecified { get { return Hvac != null && Hvac.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "Hvac", EmitDefaultValue = false)]
        public HvacStatusProperties HvacForJsonSerializer { get { return HvacSpecified ? Hvac : null; } set { Hvac = value; } }

        [XmlElement]
        public ColorTuningStatus ColorTuningStatus { get { return GetValue<ColorTuningStatus>(PropertyType.ColorTuningStatus); } set { UpdateValue(PropertyType.ColorTuningStatus, value); } }
        [XmlIgnore] public bool ColorTuningStatusSpecified { get { return ColorTuningStatus != null && ColorTuningStatus.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "ColorTuningStatus", EmitDefaultValue = false)]
        public ColorTuningStatus ColorTuningStatusForJsonSerializer { get { return ColorTuningStatusSpecified ? ColorTuningStatus : null; } set { ColorTuningStatus = value; } }

        /// <summary>
        /// JSON writes the nullable value directly and leaves it out when null; XML goes through
        /// the non-nullable VibrancyForXmlSerializer below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [Annotation.StatusProperty(true)]
        public int? Vibrancy { get { return GetValue<int?>(PropertyType.Vibrancy); } set { UpdateValue(PropertyType.Vibrancy, value); } }

        /// <summary>
        /// XmlSerializer reads this only when VibrancyForXmlSerializerSpecified is true, which
        /// keeps the .Value access away from a null Vibrancy; a vibrancy of 0 is still written
        /// because only null counts as absent.
        /// </summary>
        [XmlElement(ElementName = "Vibrancy")]
        public int VibrancyForXmlSerializer
        {
            get { return Vibrancy.Value; }
            set { Vibrancy = value; }
        }

        [XmlIgnore]
        public bool VibrancyForXmlSerializerSpecified
        {
            get
            {
                return Vibrancy != null;
            }
        }

        /// <summary>
        /// True if the base reports data or any single value is specified; for example, a status
        /// holding only Vibrancy 0 still has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || ZoneSpecified || LevelSpecified || HighEndTrimSpecified || LowEndTrimSpecified || HvacSpecified || ColorTuningStatusSpecified || VibrancyForXmlSerializerSpecified;
            }
        }

        /// <summary>
        /// Zone, the strings and Hvac are cloned whenever they are non-null, while
        /// ColorTuningStatus is cloned only when it has data, so an empty one becomes null in the
        /// copy.
        /// </summary>
        public override object Clone()
        {
            return new ZoneStatus(
                Zone == null ? null : (ZoneHyperReference)Zone.Clone(),
                Level == null ? null : (string)Level.Clone(),
                HighEndTrim == null ? null : (string)HighEndTrim.Clone(),
                LowEndTrim == null ? null : (string)LowEndTrim.Clone(),
                Hvac == null ? null : (HvacStatusProperties)Hvac.Clone(),
                ColorTuningStatusSpecified ? (ColorTuningStatus)ColorTuningStatus.Clone() : null,
                Vibrancy
                );
        }

        /// <summary>
        /// Lists the seven keys that the properties above use.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.ZoneHyperReference, PropertyType.Level, PropertyType.HighEndTrim, PropertyType.LowEndTrim, PropertyType.HvacStatusProperties, PropertyType.ColorTuningStatus, PropertyType.Vibrancy };
        }

        /// <summary>
        /// Concatenates names in a fixed order: zone names first, then climate names, then color
        /// tuning names. The two helpers differ only in the second argument, which is false here
        /// and true in the subscription variant.
        /// </summary>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            IEnumerable<string> zoneContractStatusNames = GetStatusPropertyNames(typeof(ZoneStatus), false);
            IEnumerable<string> hvacZoneStatusNames = GetStatusPropertyNames(typeof(HvacStatusProperties), false);
            IEnumerable<string> colorTuningZoneStatusNames = GetStatusPropertyNames(typeof(ColorTuningStatus), false);
            // Materializes the lazy Concat sequence once into a read-only list that callers cannot
            // modify.
            return new ReadOnlyCollectionBuilder<string>(zoneContractStatusNames.Concat(hvacZoneStatusNames).Concat(colorTuningZoneStatusNames)).ToReadOnlyCollection();
        }

        /// <summary>
        /// Uses the same three sources in the same order as GetStatusPropertyNames, but passes true
        /// as the second argument to the base helper.
        /// </summary>
        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            IEnumerable<string> zoneContractStatusNames = GetStatusPropertyNames(typeof(ZoneStatus), true);
            IEnumerable<string> hvacZoneStatusNames = GetStatusPropertyNames(typeof(HvacStatusProperties), true);
            IEnumerable<string> colorTuningZoneStatusNames = GetStatusPropertyNames(typeof(ColorTuningStatus), true);
            return new ReadOnlyCollectionBuilder<string>(zoneContractStatusNames.Concat(hvacZoneStatusNames).Concat(colorTuningZoneStatusNames)).ToReadOnlyCollection();
        }

    }
}
