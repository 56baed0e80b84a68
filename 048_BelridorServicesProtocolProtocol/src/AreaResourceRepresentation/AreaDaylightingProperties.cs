/*
 * Holds an area's daylighting settings and exposes each one in forms suited to XmlSerializer and
 * to DataContract JSON serialization. Most values live in the keyed store of
 * PropertyValueObjectBase, read and written through GetValue and UpdateValue with a PropertyType
 * key; LightLevelRange is the exception, an ordinary auto-property. Each setting is paired with a
 * Specified flag that XmlSerializer consults to decide whether to write it. List, reference and
 * nullable values get proxy properties that return null when unset, so JSON omits them. HasData
 * folds all these flags together, and Clone rebuilds a copy through the full constructor, cloning
 * each referenced item.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.RangeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    /// <summary>
    /// The daylighting properties of the area.
    /// </summary>
    [XmlType]
    [DataContract]
    public class AreaDaylightingProperties : PropertyValueObjectBase
    {
        #region Public constructors

        /// <summary>
        /// Parameterless constructor is used for XML and JSON serialization.
        /// </summary>
        public AreaDaylightingProperties()
        {
            // Intentionally does nothing.
        }

        /// <summary>
        /// A parameterized constructor used to set all of the properties at once.
        /// </summary>
        public AreaDaylightingProperties(PropertyValueDictionary values) : base(values)
        {
            // Runs after the base has taken the supplied values and gives any of the three list
            // properties that is still null a new empty list, so Add and ForEach on them do not
            // meet a null afterwards.
            if (AffectingSensors == null) AffectingSensors = new List<SensorHyperReference>();
            if (Regions == null) Regions = new List<DaylightingRegionHyperReference>();
            if (Sensors == null) Sensors = new List<SensorHyperReference>();
        }

        /// <summary>
        /// A parameterized constructor used to set all of the properties at once.
        /// </summary>
        public AreaDaylightingProperties(bool? alwaysEnabled,
            DaylightingGroupHyperReference group, Range<int> lightLevelRange, int? minimumLightLevel,
            List<DaylightingRegionHyperReference> regions, DaylightingType? type)
        {
            // Creates the lists first; Regions is then replaced by the caller's list, which may be
            // null, while AffectingSensors and Sensors stay empty for the caller to fill, as Clone
            // does.
            CreateCollections();

            AlwaysEnabled = alwaysEnabled;
            Group = group;
            // The Range<int> is wrapped in a new RangeForSerialization<int>; a null range leaves
            // the property null, which LightLevelRangeSpecified reports as unset.
            LightLevelRange = lightLevelRange == null ? null : new RangeForSerialization<int>(lightLevelRange);
            MinimumLightLevel = minimumLightLevel;
            Regions = regions;
            Type = type;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The collection of sensors that affect this area's daylighting values.
        /// </summary>
        /// <remarks>This is a read-only collection.</remarks>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaylightingSensor")]
        public List<SensorHyperReference> AffectingSensors
        {
            // Reads from the keyed store; after construction or Initialize this is an empty list
            // unless replaced, and a setter call may store null.
            get { return GetValue<List<SensorHyperReference>>(PropertyType.AffectingDaylightingSensors); }
            set { UpdateValue(PropertyType.AffectingDaylightingSensors, value); }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool AffectingSensorsSpecified
        {
            // An empty list counts as unspecified, so XML omits the array and the JSON proxy below
            // returns null for it.
            get { return AffectingSensors != null && AffectingSensors.Count > 0; }
        }

        /// <summary>
        /// The AffectingSensors property, only for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AffectingSensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> AffectingSensorsForJsonSerialization
        {
            // Returning null for an empty or null list lets EmitDefaultValue = false drop the
            // member from JSON; the setter stores whatever list is read, including null.
            get { return AffectingSensorsSpecified ? AffectingSensors : null; }
            set { AffectingSensors = value; }
        }

        /// <summary>
        /// When true, disables daylighting and places all daylight-controlled load control zones always on.
        /// </summary>
        /// <remarks>This property is null if not specified.</remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? AlwaysEnabled
        {
            // Kept out of XML so a null value is not written as a nil element; the non-nullable
            // proxy below carries it, emitted only when AlwaysEnabledForXmlSerializerSpecified is
            // true.
            get { return GetValue<bool?>(PropertyType.DaylightingAlwaysEnabled); }
            set { UpdateValue(PropertyType.DaylightingAlwaysEnabled, value); }
        }

        /// <summary>
        /// The AlwaysEnabled property, only for XML serialization.
        /// </summary>
        [XmlElement(ElementName = "AlwaysEnabled")]
        public bool AlwaysEnabledForXmlSerializer
        {
            // Calling .Value throws when AlwaysEnabled is null, so this getter must only be read
            // when AlwaysEnabledForXmlSerializerSpecified is true, which is how XmlSerializer
            // treats the matching Specified property.
            get { return AlwaysEnabled.Value; }
            set { AlwaysEnabled = value; }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool AlwaysEnabledForXmlSerializerSpecified
        {
            // XmlSerializer finds this flag by the proxy's name plus Specified; false means the
            // AlwaysEnabled element is left out.
            get { return AlwaysEnabled.HasValue; }
        }

        /// <summary>
        /// The daylighting group this area participates in.
        /// </summary>
        [XmlElement]
        public DaylightingGroupHyperReference Group
        {
            get { return GetValue<DaylightingGroupHyperReference>(PropertyType.DaylightingGroup); }
            set { UpdateValue(PropertyType.DaylightingGroup, value); }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool GroupSpecified
        {
            // Any non-null group counts, with no check of its contents.
            get { return Group != null; }
        }

        /// <summary>
        /// The Group property, only for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Group", EmitDefaultValue = false)]
        public DaylightingGroupHyperReference GroupForJsonSerialization
        {
            get { return GroupSpecified ? Group : null; }
            set { Group = value; }
        }

        /// <summary>
        /// An operating range for the daylight level, which is the maximum of the available daylight
        /// reported by the daylight sensors in the same group as this area.
        /// </summary>
        [XmlElement]
        public RangeForSerialization<int> LightLevelRange { get; set; }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool LightLevelRangeSpecified
        {
            // Unlike the other settings, the range is held directly on this object rather than in
            // the keyed store; it counts as specified only when it exists and its own HasData is
            // true, so a range object with no data is omitted from XML and JSON.
            get { return LightLevelRange != null && LightLevelRange.HasData; }
        }

        /// <summary>
        /// The LightLevelRange property, only for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LightLevelRange", EmitDefaultValue = false)]
        public RangeForSerialization<int> LightLevelRangeForJsonSerialization
        {
            // Yields null for an unset or empty range so JSON omits it.
            get { return LightLevelRangeSpecified ? LightLevelRange : null; }
            set { LightLevelRange = value; }
        }

        /// <summary>
        /// The minimum light level for this area.
        /// </summary>
        /// <remarks>This property is null if not specified.</remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinimumLightLevel
        {
            // A value of 0 is still a value: HasValue is true, so it is written out and makes
            // HasData true.
            get { return GetValue<int?>(PropertyType.MinimumLightLevel); }
            set { UpdateValue(PropertyType.MinimumLightLevel, value); }
        }

        /// <summary>
        /// The MinimumLightLevel property, only for XML serialization.
        /// </summary>
        [XmlElement(ElementName = "MinimumLightLevel")]
        public int MinimumLightLevelForXmlSerializer
        {
            // Same rule as AlwaysEnabledForXmlSerializer: reading this while MinimumLightLevel is
            // null throws, so it is read only when MinimumLightLevelForXmlSerializerSpecified is
            // true.
            get { return MinimumLightLevel.Value; }
            set { MinimumLightLevel = value; }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool MinimumLightLevelForXmlSerializerSpecified
        {
            get { return MinimumLightLevel.HasValue; }
        }

        /// <summary>
        /// The collection of assignments of load control zones to daylighting regions.
        /// </summary>
        /// <remarks>This is a read-only collection.</remarks>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaylightingRegion")]
        public List<DaylightingRegionHyperReference> Regions
        {
            // Through the full constructor this holds whatever list the caller passed, possibly
            // null.
            get { return GetValue<List<DaylightingRegionHyperReference>>(PropertyType.DaylightingRegions); }
            set { UpdateValue(PropertyType.DaylightingRegions, value); }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool RegionsSpecified
        {
            // As with AffectingSensorsSpecified, null and empty both mean unspecified; Clone uses
            // this to decide whether to copy the regions.
            get { return Regions != null && Regions.Count > 0; }
        }

        /// <summary>
        /// The Regions property, only for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Regions", EmitDefaultValue = false)]
        public List<DaylightingRegionHyperReference> RegionsForJsonSerialization
        {
            get { return RegionsSpecified ? Regions : null; }
            set { Regions = value; }
        }

        /// <summary>
        /// The collection of daylighting sensors participating in the same group as this area.
        /// </summary>
        /// <remarks>This is a read-only collection.</remarks>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaylightingSensor")]
        public List<SensorHyperReference> Sensors
        {
            // Serialized under the same DaylightingSensor item name as AffectingSensors, but
            // inside its own Sensors array, so the two lists stay apart in XML.
            get { return GetValue<List<SensorHyperReference>>(PropertyType.DaylightingSensors); }
            set { UpdateValue(PropertyType.DaylightingSensors, value); }
        }

        /// <summary>
        /// Indicates whether the property has been specified. 
        /// (Either a non-null reference to an object or a non-null value for a nullable primitive type.)
        /// </summary>
        [XmlIgnore]
        public bool SensorsSpecified
        {
            get { return Sensors != null && Sensors.Count > 0; }
        }

        /// <summary>
        /// The Sensors property, only for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Sensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> SensorsForJsonSerialization
        {
            get { return SensorsSpecified ? Sensors : null; }
            set { Sensors = value; }
        }

        /// <summary>
        /// The daylighting type for this area.
        /// </summary>
        /// <remarks>This property is null if not specified.</remarks>
        [XmlIgnore]
        public DaylightingType? Type
        {
            // Neither serializer reads this directly; TypeForSerialization carries it as its
            // integration string.
            get { return GetValue<DaylightingType?>(PropertyType.DaylightingType); }
            set { UpdateValue(PropertyType.DaylightingType, value); }
        }

        /// <summary>
        /// The serialization property for the Type property.
        /// </summary>
        [XmlElement(ElementName = "Type")]
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string TypeForSerialization
        {
            // A null Type gives a null string, which XmlSerializer leaves out as an element and
            // JSON drops through EmitDefaultValue = false.
            get { return !Type.HasValue ? null : Type.Value.ToIntegrationString(); }
            set
            {
                // Both null and an empty string clear Type, so an empty Type element read from XML
                // leaves the setting unspecified rather than being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    Type = null;
                }
                else
                {
                    // Any other text goes through ParseIntegrationString; what happens on text
                    // that names no DaylightingType is up to that method.
                    Type = value.ParseIntegrationString<DaylightingType>();
                }
            }
        }

        /// <summary>
        /// A read-only property that indicates whether the object has any data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True as soon as any one setting is present, including those the base tracks.
                // Example: an object with only MinimumLightLevel = 0 and three empty lists returns
                // true, while the same object with MinimumLightLevel null and a range whose
                // HasData is false returns false.
                return base.HasData
                       || AffectingSensorsSpecified
                       || AlwaysEnabled.HasValue
                       || GroupSpecified
                       || LightLevelRangeSpecified
                       || MinimumLightLevel.HasValue
                       || RegionsSpecified
                       || SensorsSpecified
                       || Type.HasValue;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            // Clone always passes a non-null regions list to the constructor, even when this
            // instance has none, so the copy's Regions is an empty list rather than null.
            var regions = new List<DaylightingRegionHyperReference>();

            if (RegionsSpecified)
            {
                // Each region reference is cloned individually, so the copy shares no region
                // objects with this instance.
                Regions.ForEach(daylightingRegionHyperReference => regions.Add((DaylightingRegionHyperReference)daylightingRegionHyperReference.Clone()));
            }

            // The range is passed as its inner Range, which the constructor wraps in a new
            // RangeForSerialization; the group is cloned, and the value-type settings are copied
            // as they are.
            var cloned = new AreaDaylightingProperties(AlwaysEnabled, Group == null ? null : (DaylightingGroupHyperReference)Group.Clone(), LightLevelRange == null ? null : LightLevelRange.Range, MinimumLightLevel, regions, Type);
            // The constructor leaves AffectingSensors and Sensors as empty lists, so cloned items
            // are added to them here; this step and the next expect this instance's lists to be
            // non-null, as CreateCollections leaves them.
            AffectingSensors.ForEach(affectingSensor => cloned.AffectingSensors.Add((SensorHyperReference)affectingSensor.Clone()));
            Sensors.ForEach(daylightingSensor => cloned.Sensors.Add((SensorHyperReference)daylightingSensor.Clone()));

            return cloned;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The property types that are allowed for this object.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the keys this object accepts in its keyed store; LightLevelRange has no entry
            // because it is stored directly on the object.
            return new[]
            {
                PropertyType.AffectingDaylightingSensors,
                PropertyType.DaylightingAlwaysEnabled,
                PropertyType.DaylightingGroup,
                PropertyType.DaylightingRegions,
                PropertyType.DaylightingSensors,
                PropertyType.DaylightingType,
                PropertyType.MinimumLightLevel
            };
        }

        /// <summary>
        /// Performs object-specific initialization.
        /// </summary>
        protected override void Initialize()
        {
            // The base set-up runs first, then the three lists get empty instances.
            base.Initialize();

            CreateCollections();
        }

        /// <summary>
        /// Creates the collections.
        /// </summary>
        private void CreateCollections()
        {
            // Each assignment goes through UpdateValue, so the empty lists live in the keyed store
            // like any other setting.
            AffectingSensors = new List<SensorHyperReference>();
            Regions = new List<DaylightingRegionHyperReference>();
            Sensors = new List<SensorHyperReference>();
        }

        #endregion
    }
}
