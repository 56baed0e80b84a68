/*
 * Holds one area's configuration in a keyed property store and exposes it to both XmlSerializer
 * and DataContract JSON serialization, writing only values that are set. Every property reads and
 * writes through the inherited GetValue/UpdateValue pair under a PropertyType key, and
 * GetAllowablePropertyTypes lists the keys this type adds. A value can appear in up to three
 * forms: the typed property, an XmlSerializer form guarded by a Specified flag, and a JSON form
 * that returns null when unset so EmitDefaultValue=false drops it. List properties must never be
 * null, so every construction path runs CreateCollections. Clone rebuilds the object through the
 * full constructor and then copies each list item by item.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DataContractAttribute = System.Runtime.Serialization.DataContractAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    /// <summary>
    /// A structured representation of an area definition. An area is a grouping of zones in the integration database.
    /// </summary>
    [XmlType(TypeName = "Area")]
    [DataContract(Name = "Area")]
    public class AreaDefinition : AreaHyperReference
    {
        /// <summary>
        /// Default constructor that supports XML deserialization.
        /// </summary>
        public AreaDefinition() : base() { }

        /// <summary>
        /// Constructor that provides the state for this object.
        /// </summary>
        /// <remarks>
        /// The created object will be considered to have undergone serialization.
        /// </remarks>
        /// <param name="values"> The dictionary of property values that describe the state of this object. </param>
        public AreaDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after base(values) so every list property that the values did not supply points
            // at a fresh empty list. Without this, the Specified checks on lists (which call Any or
            // Count), HasData and Clone would throw on a null list.
            AreaScene = AreaScene ?? new List<AreaSceneHyperReference>();
            ChildArea = ChildArea ?? new List<AreaHyperReference>();
            LockableDevices = LockableDevices ?? new List<DeviceHyperReference>();
            PartitionWall = PartitionWall ?? new List<PartitionWallHyperReference>();
            ShadeGroup = ShadeGroup ?? new List<ShadeGroupHyperReference>();
            SpaceTypes = SpaceTypes ?? new List<SpaceTypeHyperReference>();
            Zone = Zone ?? new List<ZoneHyperReference>();
            SharedScenes = SharedScenes ?? new List<SharedSceneHyperReference>();
            AssociatedGateways = AssociatedGateways ?? new List<SystemDefinition>();
            ZoneTypeGroups = ZoneTypeGroups ?? new List<ZoneTypeGroupHyperReference>();
        }

        /// <summary>
        /// Parameterized constructor that allows to fully create an object with its properties, including HyperReferences.
        /// </summary>
        /// <param name="id"> Unique integration ID for this area, mapping to the IntegrationID in the LEAP database. </param>
        /// <param name="name"> Name of the area as it was entered in the LEAP database. </param>
        /// <param name="href"> HREF to this instance of an area object representation. This will take the form via the pattern "/area/[Area ID]". </param>
        /// <param name="sortOrder"> The sort order of this area within its parent area. </param>
        /// <param name="areaFullPath"> The full hierarchical path of the area, including its parent areas and site area. Allows quick identification of this object within the hierarchy of areas. </param>
        /// <param name="areaNumber"> An human readable designation of this area. </param>
        /// <param name="areaType"> Specifies the type of area being represented. </param>
        /// <param name="correspondingGraphicalRegion"> HyperReference to a graphical region that this area correlates with. </param>
        /// <param name="hasControllableZones"> Indicator that specifies whether or not this area has controllable zones associated with it. If this flag is false, GetStatus requests for areas will yield no meaningful information, and thus should not be sent. </param>
        /// <param name="hasOccupancySensor"> True if an occupancy sensor is present on this area; false otherwise. </param>
        /// <param name="hasVacancySensor"> True if a vacancy sensor is present on this area; false otherwise. </param>
        /// <param name="isLeaf"> Indication of whether or not this area is a leaf area, a terminal node in LEAP's hierarchy of associated areas. </param>
        /// <param name="hasFacingDirection"> Indicates whether an area has an outside wall and requires a facing direction to be set. </param>
        /// <param name="isHyperionShadowOverrideEnabled"> Indicates whether an area has Shade Override which is controlled by hyperion sensor properties. </param>
        /// <param name="hyperionShadowLightLevelThresholdValue"> Indicates the Light level threshold which determines when the shade must be in the shade override position. </param>
        /// <param name="hyperionShadowVisorPosition"> Indicates the Visor Position of the shade when shading is enabled, when the Light level falls below the shade override lightlevel. </param>
        /// <param name="isHyperionBrightnessOverrideEnabled"> Indicates whether an area has Brightness Override which is controlled by hyperion sensor properties. </param>
        /// <param name="hyperionBrightLightLevelThresholdValue"> Indicates the Light level threshold which determines when the shade must be in the Brightness override position. </param>
        /// <param name="hyperionBrightVisorPosition"> Indicates the Visor Position of the shade when shading is enabled, when the Light level falls below the brightness override lightlevel. </param>
        /// <param name="hyperionMinTimeBetweenShadeMovements"> Indicates the configured time between movements of the associatedshade, during sunrise less than undeployed lightLevel value and sunset greater than highest deployedLightLevelValue. </param>
        /// <param name="daylightingAlwaysEnabled"> Indicates whether daylighting ignores area state or presence of a sensor. </param>
        /// <param name="daylightingProperties"> The properties for daylighting of the area. </param>
        /// <param name="size"> Size of the area, in square feet. </param>
        /// <param name="occupancyControlType"> Indicates whether the area operates as Vacancy or Occupancy. Defaults to null if not supplied. </param>
        /// <param name="occupancySensorProgrammingType"> Indicates whether the occupancy sensor is tied to an area or within an area. Defaults to null if it is not supplied. </param>
        /// <param name="occupancyGroup"> HyperReference to an Occupancy Group that the Area belongs to, used to determine the state of the area. Available only if Area has an Occupancy Sensor. </param>
        /// <param name="parentArea"> HyperReference to the parent area of the area. For areas that are directly under root(i.e. site), the ParentArea will be null. </param>
        /// <param name="hyperionSettings"> HyperReference to a Hyperion Deployment Area settings object that the Area belongs to, used to determine sunrise and sunset information. </param>
        /// <param name="maxAllowableHighEndTrim"> The maximum allowable high end trim for an area, depending on whether or not there are ballasts associated with the area. </param>
        /// <param name="minAllowableHighEndTrim"> The minimum allowable high end trim for an area, depending on whether or not there are ballasts associated with the area. </param>
        /// <param name="maxAllowableLowEndTrim"> The maximum allowable low end trim for an area, depending on whether or not there are ballasts associated with the area. </param>
        /// <param name="minAllowableLowEndTrim"> The minimum allowable low end trim for an area, depending on whether or not there are ballasts associated with the area. </param>
        /// <param name="hasBallasts"> Whether or not an area has ballasts, used to determine what end trim values are acceptable, based upon the presence or absence of ballasts. </param>
        /// <param name="lampPreWarningTime"> Area-wide setting for how long the pre-flash/warning lasts, on a per-area basis. </param>
        /// <param name="hasHvac"> Indicates whether HVAC is to be used or not. </param>
        /// <param name="areaState"> The occupancy status of the area or null if there is no occupancy sensors. </param>
        public AreaDefinition(int? id, string name, string href, int? sortOrder, string areaFullPath,
            string areaNumber, AreaType? areaType, GraphicalRegionHyperReference correspondingGraphicalRegion, bool? hasControllableZones,
            bool? hasOccupancySensor, bool? hasVacancySensor, bool? isLeaf, bool? hasFacingDirection, HyperionSensorOverrideStatus? isHyperionShadowOverrideEnabled,
            int? hyperionShadowLightLevelThresholdValue, int? hyperionShadowVisorPosition, HyperionSensorOverrideStatus? isHyperionBrightnessOverrideEnabled,
            int? hyperionBrightLightLevelThresholdValue, int? hyperionBrightVisorPosition, int? hyperionMinTimeBetweenShadeMovements,
            bool? daylightingAlwaysEnabled, AreaDaylightingProperties daylightingProperties, int? size, OccupancyControlType? occupancyControlType,
            OccupancySensorProgrammingType? occupancySensorProgrammingType,
            OccupancyGroupHyperReference occupancyGroup, AreaHyperReference parentArea, HyperionSettingsHyperReference hyperionSettings,
            int? maxAllowableHighEndTrim, int? minAllowableHighEndTrim, int? maxAllowableLowEndTrim, int? minAllowableLowEndTrim, bool? hasBallasts, int? lampPreWarningTime, bool? hasHvac,
            AreaState? areaState) : base(id, name, href,
                sortOrder, hasControllableZones, isLeaf, areaType, areaFullPath)
        {
            // The base constructor has already stored id, name, href, sortOrder,
            // hasControllableZones, isLeaf, areaType and areaFullPath. The assignments below store
            // the remaining arguments through the property setters, so each ends up in the keyed
            // store under its own PropertyType.
            AreaNumber = areaNumber;
            // Stored as given. Clone passes a cloned reference here, which is how a copy gets its
            // own graphical region object.
            CorrespondingGraphicalRegion = correspondingGraphicalRegion;
            // A null argument leaves the sensor flag unset, so it is left out of XML and JSON and
            // does not count toward HasData. False is a set value and is written.
            HasOccupancySensor = hasOccupancySensor;
            HasVacancySensor = hasVacancySensor;
            HasFacingDirection = hasFacingDirection;
            // The enum is stored as a nullable value. On the wire it only appears in its string
            // form, produced by IsHyperionShadowOverrideEnabledForSerialization.
            IsHyperionShadowOverrideEnabled = isHyperionShadowOverrideEnabled;
            HyperionShadowLightLevelThresholdValue = hyperionShadowLightLevelThresholdValue;
            HyperionShadowVisorPosition = hyperionShadowVisorPosition;
            // Mirrors the shadow override above: same enum type, same string conversion, separate
            // key.
            IsHyperionBrightnessOverrideEnabled = isHyperionBrightnessOverrideEnabled;
            HyperionBrightLightLevelThresholdValue = hyperionBrightLightLevelThresholdValue;
            HyperionBrightVisorPosition = hyperionBrightVisorPosition;
            // Stored as given in whatever unit the caller uses; this class does not convert or
            // range-check it.
            HyperionMinTimeBetweenShadeMovements = hyperionMinTimeBetweenShadeMovements;
            DaylightingAlwaysEnabled = daylightingAlwaysEnabled;
            // Stored as given. It is written out only when non-null and its own HasData is true,
            // so an empty daylighting object adds nothing to the output.
            DaylightingProperties = daylightingProperties;
            Size = size;
            OccupancyControlType = occupancyControlType;
            OccupancySensorProgrammingType = occupancySensorProgrammingType;
            // The group reference is stored as given. Serialization tests it only for null, not
            // for HasData.
            OccupancyGroup = occupancyGroup;
            // Always wraps the argument, even a null one, so ParentArea is never null after this
            // constructor. Whether the parent is serialized then depends on the wrapper's HasData,
            // and Clone reads the inner Area back out.
            ParentArea = new ParentAreaHyperReference(parentArea);
            // Creates the empty lists. This constructor takes no list arguments, so callers such
            // as Clone fill the lists after construction. The position between the scalar
            // assignments does not matter because each property uses its own key.
            CreateCollections();
            HyperionSettings = hyperionSettings;
            // The four trim limits are stored independently. This class does not compare min with
            // max or tie them to HasBallasts.
            MaxAllowableHighEndTrim = maxAllowableHighEndTrim;
            MinAllowableHighEndTrim = minAllowableHighEndTrim;
            MaxAllowableLowEndTrim = maxAllowableLowEndTrim;
            MinAllowableLowEndTrim = minAllowableLowEndTrim;
            // A null argument leaves HasBallasts unset, so neither XML nor JSON writes it.
            HasBallasts = hasBallasts;
            LampPreWarningTime = lampPreWarningTime;
            HasHvac = hasHvac;
            // Stored as given, with no null check. Clone passes the current AreaState straight
            // through because it is a value, not a reference object.
            AreaState = areaState;
        }
        #region Serialization specific properties

        /// <summary>
        /// An human readable designation of this area.
        /// </summary>
        [XmlElement]
        public string AreaNumber
        {
            // Read from the keyed store. XmlSerializer writes the element only when
            // AreaNumberSpecified is true, meaning the value is not null or empty. For example, ""
            // is stored but written nowhere.
            get => GetValue<string>(PropertyType.AreaNumber);
            // Also reached from JSON through AreaNumberForJsonSerializer, whose setter passes the
            // incoming text through unchanged, including an empty string.
            set => UpdateValue(PropertyType.AreaNumber, value);
        }

        /// <summary>
        /// SerializationSpecified, for the AreaNumber property.
        /// </summary>
        [XmlIgnore]
        public bool AreaNumberSpecified => !string.IsNullOrEmpty(AreaNumber);

        /// <summary>
        /// Serializable version of AreaNumber property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaNumber", EmitDefaultValue = false)]
        public string AreaNumberForJsonSerializer { get => AreaNumberSpecified ? AreaNumber : null; set => AreaNumber = value; }

        /// <summary>
        /// HyperReference to a graphical region that this area correlates with.
        /// </summary>
        [XmlElement]
        public GraphicalRegionHyperReference CorrespondingGraphicalRegion
        {
            // Unlike DaylightingProperties and ParentArea, the Specified check here is only a null
            // test. A reference object that carries no data is still written to XML and JSON, and
            // it makes HasData true.
            get => GetValue<GraphicalRegionHyperReference>(PropertyType.CorrespondingGraphicalRegion);
            // The JSON form's setter routes here too, so XML and JSON deserialization fill the
            // same key.
            set => UpdateValue(PropertyType.CorrespondingGraphicalRegion, value);
        }

        /// <summary>
        /// SerializationSpecified, for the CorrespondingGraphicalRegion property.
        /// </summary>
        [XmlIgnore]
        public bool CorrespondingGraphicalRegionSpecified => CorrespondingGraphicalRegion != null;

        /// <summary>
        /// Serializable version of CorrespondingGraphicalRegion property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "CorrespondingGraphicalRegion", EmitDefaultValue = false)]
        public GraphicalRegionHyperReference CorrespondingGraphicalRegionForJsonSerialization { get => CorrespondingGraphicalRegionSpecified ? CorrespondingGraphicalRegion : null; set => CorrespondingGraphicalRegion = value; }

        /// <summary>
        /// True if an occupancy sensor is present on this area; false otherwise.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasOccupancySensor
        {
            // JSON reads this nullable property directly. EmitDefaultValue=false compares against
            // the default of bool?, which is null, so false is still emitted and only null is
            // dropped. XML uses the non-nullable HasOccupancySensorForXmlSerializer instead.
            get => GetValue<bool?>(PropertyType.HasOccupancySensor);
            // XML deserialization reaches this setter through HasOccupancySensorForXmlSerializer.
            // That getter unwraps with .Value and would throw InvalidOperationException when
            // unset, so XmlSerializer only reads it when the matching Specified flag is true.
            set => UpdateValue(PropertyType.HasOccupancySensor, value);
        }

        /// <summary>
        /// Serializable version of the HasOccupancySensor property.
        /// </summary>
        [XmlElement(ElementName = "HasOccupancySensor")]
        public bool HasOccupancySensorForXmlSerializer { get => HasOccupancySensor.Value; set => HasOccupancySensor = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HasOccupancySensor property.
        /// </summary>
        [XmlIgnore]
        public bool HasOccupancySensorForXmlSerializerSpecified => HasOccupancySensor != null;

        /// <summary>
        /// True if a vacancy sensor is present on this area; false otherwise.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasVacancySensor
        {
            // Same split as HasOccupancySensor: JSON serializes the bool? directly and XML goes
            // through HasVacancySensorForXmlSerializer, which is written only while this value is
            // non-null.
            get => GetValue<bool?>(PropertyType.HasVacancySensor);
            set => UpdateValue(PropertyType.HasVacancySensor, value);
        }

        /// <summary>
        /// Serializable version of the HasVacancySensor property.
        /// </summary>
        [XmlElement(ElementName = "HasVacancySensor")]
        public bool HasVacancySensorForXmlSerializer { get => HasVacancySensor.Value; set => HasVacancySensor = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HasVacancySensor property.
        /// </summary>
        [XmlIgnore]
        public bool HasVacancySensorForXmlSerializerSpecified => HasVacancySensor != null;

        /// <summary>
        /// Indicates whether an area has an outside wall and requires a facing direction to be set.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasFacingDirection
        {
            // Same dual path. Null leaves the element out of both formats, while an explicit false
            // is written in both.
            get => GetValue<bool?>(PropertyType.HasFacingDirection);
            set => UpdateValue(PropertyType.HasFacingDirection, value);
        }

        /// <summary>
        /// Serializable version of the HasFacingDirection property.
        /// </summary>
        [XmlElement(ElementName = "HasFacingDirection")]
        public bool HasFacingDirectionForXmlSerializer { get => HasFacingDirection.Value; set => HasFacingDirection = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HasFacingDirection property.
        /// </summary>
        [XmlIgnore]
        public bool HasFacingDirectionForXmlSerializerSpecified => HasFacingDirection != null;

        /// <summary>
        /// Indicates whether daylighting ignores area state or presence of a sensor.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? DaylightingAlwaysEnabled
        {
            // Same dual path as the other bool? flags. The XML element name stays
            // DaylightingAlwaysEnabled even though the XML-facing member is named
            // ...ForXmlSerializer.
            get => GetValue<bool?>(PropertyType.DaylightingAlwaysEnabled);
            set => UpdateValue(PropertyType.DaylightingAlwaysEnabled, value);
        }

        /// <summary>
        /// Serializable version of the DaylightingAlwaysEnabled property.
        /// </summary>
        [XmlElement(ElementName = "DaylightingAlwaysEnabled")]
        public bool DaylightingAlwaysEnabledForXmlSerializer { get => DaylightingAlwaysEnabled.Value; set => DaylightingAlwaysEnabled = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the DaylightingAlwaysEnabled property.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingAlwaysEnabledForXmlSerializerSpecified => DaylightingAlwaysEnabled != null;

        /// <summary>
        /// The properties for daylighting of the area.
        /// </summary>
        [XmlElement]
        public AreaDaylightingProperties DaylightingProperties
        {
            // DaylightingPropertiesSpecified requires the object to be non-null and to report
            // HasData. If it has no data, the XML element is skipped and the JSON form returns
            // null.
            get => GetValue<AreaDaylightingProperties>(PropertyType.DaylightingProperties);
            // The JSON form's setter stores whatever arrives, including an object with no data.
            // Such an object stays stored but is skipped on output.
            set => UpdateValue(PropertyType.DaylightingProperties, value);
        }

        /// <summary>
        /// SerializationSpecified, for the DaylightingProperties property.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingPropertiesSpecified => DaylightingProperties != null && DaylightingProperties.HasData;

        /// <summary>
        /// Serializable version of DaylightingProperties property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaylightingProperties", EmitDefaultValue = false)]
        public AreaDaylightingProperties DaylightingPropertiesForJsonSerialization { get => DaylightingPropertiesSpecified ? DaylightingProperties : null; set => DaylightingProperties = value; }


        /// <summary>
        /// HyperReference to the parent area of the area.
        /// </summary>
        [XmlElement]
        public ParentAreaHyperReference ParentArea
        {
            // After the full constructor this is a wrapper, never null. ParentAreaSpecified also
            // demands the wrapper's HasData, so a wrapper around no area is omitted from both
            // formats.
            get => GetValue<ParentAreaHyperReference>(PropertyType.ParentArea);
            // A caller may assign null here, and ParentAreaSpecified handles that by its null
            // test. Clone also copes through ParentArea?.Area.
            set => UpdateValue(PropertyType.ParentArea, value);
        }

        /// <summary>
        /// SerializationSpecified, for the ParentArea property.
        /// </summary>
        [XmlIgnore]
        public bool ParentAreaSpecified => ParentArea != null && ParentArea.HasData;

        /// <summary>
        /// Serializable version of ParentArea property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ParentArea", EmitDefaultValue = false)]
        public ParentAreaHyperReference ParentAreaForJsonSerialization { get => ParentAreaSpecified ? ParentArea : null; set => ParentArea = value; }


        /// <summary>
        /// HyperReference to the area's child areas.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> ChildArea
        {
            // XmlArray without a name wraps the items in a ChildArea element, and each item is
            // written as Area. ChildAreaSpecified calls Any, which throws ArgumentNullException if
            // the list is null, so it must stay non-null.
            get => GetValue<List<AreaHyperReference>>(PropertyType.ChildArea);
            // Replaces the whole list. If null is assigned, ChildAreaSpecified, HasData and Clone
            // all throw until a list is set again.
            set => UpdateValue(PropertyType.ChildArea, value);
        }

        /// <summary>
        /// SerializationSpecified, for the ChildArea property.
        /// </summary>
        [XmlIgnore]
        public bool ChildAreaSpecified => ChildArea.Any();

        /// <summary>
        /// Serializable version of ChildArea property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ChildArea", EmitDefaultValue = false)]
        public List<AreaHyperReference> ChildAreaForJsonSerialization { get => ChildAreaSpecified ? ChildArea : null; set => ChildArea = value; }


        /// <summary>
        /// Indicates if an area has Shade Override enabled.
        /// </summary>
        [XmlIgnore]
        public HyperionSensorOverrideStatus? IsHyperionShadowOverrideEnabled
        {
            // Carries no DataMember and is XmlIgnore, so neither serializer sees the enum itself.
            // Both go through the string property below, keeping XML and JSON on the same textual
            // form.
            get => GetValue<HyperionSensorOverrideStatus?>(PropertyType.IsHyperionShadowOverrideEnabled);
            set => UpdateValue(PropertyType.IsHyperionShadowOverrideEnabled, value);
        }

        /// <summary>
        /// Serializable version of IsHyperionShadowOverrideEnabled property
        /// </summary>
        [XmlElement(ElementName = "IsHyperionShadowOverrideEnabled")]
        [DataMember(Name = "IsHyperionShadowOverrideEnabled", EmitDefaultValue = false)]
        public string IsHyperionShadowOverrideEnabledForSerialization 
        {
            // A null enum gives a null string. XmlSerializer writes no element for a null string,
            // and EmitDefaultValue=false drops it from JSON.
            get =>  IsHyperionShadowOverrideEnabled?.ToIntegrationString();
            // Serves XML and JSON deserialization alike. This is the only place text becomes the
            // enum for this setting.
            set
            {
                // Null or empty text clears the setting instead of parsing. For example, an empty
                // element leaves the override unset rather than picking a default enum member.
                if (string.IsNullOrEmpty(value))
                {
                    // Clearing makes IsHyperionShadowOverrideEnabled null, so the value drops out
                    // of HasData and output.
                    IsHyperionShadowOverrideEnabled = null;
                }
                else
                {
                    // Non-empty text is turned into the enum by ParseIntegrationString. What
                    // happens on unrecognized text is up to that method, and no catch here
                    // intercepts it.
                    IsHyperionShadowOverrideEnabled = value.ParseIntegrationString<HyperionSensorOverrideStatus>();
                }
            } 
        }

        /// <summary>
        /// Indicates the Hyperion Shadow Light Level Threshold Value Of the Area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? HyperionShadowLightLevelThresholdValue
        {
            // JSON reads the int? directly, so 0 is emitted and only null is dropped. XML uses the
            // non-nullable companion, guarded by its Specified flag.
            get => GetValue<int?>(PropertyType.HyperionShadowLightLevelThresholdValue);
            // Stored as given with no range check. XML deserialization arrives here through
            // HyperionShadowLightLevelThresholdValueForXmlSerializer.
            set => UpdateValue(PropertyType.HyperionShadowLightLevelThresholdValue, value);
        }

        /// <summary>
        /// Serializable version of HyperionShadowLightLevelThresholdValue property.
        /// </summary>
        [XmlElement(ElementName = "HyperionShadowLightLevelThresholdValue")]
        public int HyperionShadowLightLevelThresholdValueForXmlSerializer { get => HyperionShadowLightLevelThresholdValue.Value; set => HyperionShadowLightLevelThresholdValue = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HyperionShadowLightLevelThresholdValue property.
        /// </summary>
        [XmlIgnore]
        public bool HyperionShadowLightLevelThresholdValueForXmlSerializerSpecified => HyperionShadowLightLevelThresholdValue != null;

        /// <summary>
        /// Indicates the Hyperion Shadow Visor Position Of the Area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? HyperionShadowVisorPosition
        {
            // Same int? pattern: JSON reads this directly, while XML writes the
            // HyperionShadowVisorPosition element only while this value is non-null.
            get => GetValue<int?>(PropertyType.HyperionShadowVisorPosition);
            // No clamping is done. Any int, including negatives, is stored and serialized as
            // given.
            set => UpdateValue(PropertyType.HyperionShadowVisorPosition, value);
        }

        /// <summary>
        /// Serializable version of HyperionShadowVisorPosition property.
        /// </summary>
        [XmlElement(ElementName = "HyperionShadowVisorPosition")]
        public int HyperionShadowVisorPositionForXmlSerializer { get => HyperionShadowVisorPosition.Value; set => HyperionShadowVisorPosition = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HyperionShadowVisorPosition property.
        /// </summary>
        [XmlIgnore]
        public bool HyperionShadowVisorPositionForXmlSerializerSpecified => HyperionShadowVisorPosition != null;

        /// <summary>
        /// Indicates if an area has Brightness Override enabled.
        /// </summary>
        [XmlIgnore]
        public HyperionSensorOverrideStatus? IsHyperionBrightnessOverrideEnabled
        {
            // Mirrors the shadow override: the enum is hidden from both serializers and exposed as
            // text by IsHyperionBrightnessOverrideEnabledForSerialization.
            get => GetValue<HyperionSensorOverrideStatus?>(PropertyType.IsHyperionBrightnessOverrideEnabled);
            set => UpdateValue(PropertyType.IsHyperionBrightnessOverrideEnabled, value);
        }

        /// <summary>
        /// Serializable version of IsHyperionBrightnessOverrideEnabled property
        /// </summary>
        [XmlElement(ElementName = "IsHyperionBrightnessOverrideEnabled")]
        [DataMember(Name = "IsHyperionBrightnessOverrideEnabled", EmitDefaultValue = false)]
        public string IsHyperionBrightnessOverrideEnabledForSerialization 
        {
            // Null becomes a null string, which both serializers leave out.
            get =>  IsHyperionBrightnessOverrideEnabled?.ToIntegrationString();
            // The same conversion as the shadow override, applied to the brightness key.
            set
            {
                // Null or empty input resets the value instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    // Resetting to null removes this setting from HasData and from output.
                    IsHyperionBrightnessOverrideEnabled = null;
                }
                else
                {
                    // The generic argument fixes the target enum type. Behavior on unknown text
                    // rests with ParseIntegrationString.
                    IsHyperionBrightnessOverrideEnabled = value.ParseIntegrationString<HyperionSensorOverrideStatus>();
                }
            } 
        }

        /// <summary>
        /// Indicates the Hyperion Brightness Light Level Threshold Value Of the Area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? HyperionBrightLightLevelThresholdValue
        {
            // The same int? pattern as the shadow threshold, under its own key. A value of 0 is
            // written and null is omitted.
            get => GetValue<int?>(PropertyType.HyperionBrightLightLevelThresholdValue);
            // Reached from XML through HyperionBrightLightLevelThresholdValueForXmlSerializer and
            // from JSON directly.
            set => UpdateValue(PropertyType.HyperionBrightLightLevelThresholdValue, value);
        }

        /// <summary>
        /// Serializable version of HyperionBrightLightLevelThresholdValue property.
        /// </summary>
        [XmlElement(ElementName = "HyperionBrightLightLevelThresholdValue")]
        public int HyperionBrightLightLevelThresholdValueForXmlSerializer { get => HyperionBrightLightLevelThresholdValue.Value; set => HyperionBrightLightLevelThresholdValue = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HyperionBrightLightLevelThresholdValue property.
        /// </summary>
        [XmlIgnore]
        public bool HyperionBrightLightLevelThresholdValueForXmlSerializerSpecified => HyperionBrightLightLevelThresholdValue != null;

        /// <summary>
        /// Indicates the Hyperion Brightness Visor Position Of the Area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? HyperionBrightVisorPosition
        {
            // Same pattern. The XML element is written only while this value is non-null.
            get => GetValue<int?>(PropertyType.HyperionBrightVisorPosition);
            // Stored as given with no range check.
            set => UpdateValue(PropertyType.HyperionBrightVisorPosition, value);
        }

        /// <summary>
        /// Serializable version of HyperionBrightVisorPosition property.
        /// </summary>
        [XmlElement(ElementName = "HyperionBrightVisorPosition")]
        public int HyperionBrightVisorPositionForXmlSerializer { get => HyperionBrightVisorPosition.Value; set => HyperionBrightVisorPosition = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HyperionBrightVisorPosition property.
        /// </summary>
        [XmlIgnore]
        public bool HyperionBrightVisorPositionForXmlSerializerSpecified => HyperionBrightVisorPosition != null;

        /// <summary>
        /// Indicates the Hyperion Shading Delay Of the Area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? HyperionMinTimeBetweenShadeMovements
        {
            // Same int? pattern. No unit is applied here; the number round-trips unchanged through
            // both formats.
            get => GetValue<int?>(PropertyType.HyperionMinTimeBetweenShadeMovements);
            // Stored as given. XML deserialization reaches it through
            // HyperionMinTimeBetweenShadeMovementsForXmlSerializer.
            set => UpdateValue(PropertyType.HyperionMinTimeBetweenShadeMovements, value);
        }

        /// <summary>
        /// Serializable version of HyperionMinTimeBetweenShadeMovements property.
        /// </summary>
        [XmlElement(ElementName = "HyperionMinTimeBetweenShadeMovements")]
        public int HyperionMinTimeBetweenShadeMovementsForXmlSerializer { get => HyperionMinTimeBetweenShadeMovements.Value; set => HyperionMinTimeBetweenShadeMovements = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HyperionMinTimeBetweenShadeMovements property.
        /// </summary>
        [XmlIgnore]
        public bool HyperionMinTimeBetweenShadeMovementsForXmlSerializerSpecified => HyperionMinTimeBetweenShadeMovements != null;

        /// <summary>
        /// HyperReferences to the lockable Devices of the area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "LockableDevice")]
        public List<DeviceHyperReference> LockableDevices
        {
            // XML wraps the items in a LockableDevices element, each written as LockableDevice.
            // JSON uses the name LockableDevices, and an empty list becomes null there, so it is
            // omitted.
            get => GetValue<List<DeviceHyperReference>>(PropertyType.LockableDevices);
            // Must remain non-null, because LockableDevicesSpecified calls Any and Clone calls
            // ForEach on it.
            set => UpdateValue(PropertyType.LockableDevices, value);
        }

        /// <summary>
        /// SerializationSpecified, for the LockableDevices property
        /// </summary>
        [XmlIgnore]
        public bool LockableDevicesSpecified => LockableDevices.Any();

        /// <summary>
        /// Serializable version of LockableDevices property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LockableDevices", EmitDefaultValue = false)]
        public List<DeviceHyperReference> LockableDevicesForJsonSerialization { get => LockableDevicesSpecified ? LockableDevices : null; set => LockableDevices = value; }


        /// <summary>
        /// Indicates whether the area is configured for Occupancy control or Vacancy control.
        /// </summary>
        [XmlIgnore]
        public OccupancyControlType? OccupancyControlType
        {
            // The enum is hidden from both serializers. Its text form is
            // OccupancyControlTypeForSerialization.
            get => GetValue<OccupancyControlType?>(PropertyType.OccupancyControlType);
            set => UpdateValue(PropertyType.OccupancyControlType, value);
        }

        /// <summary>
        /// Serializable version of OccupancyControlType property
        /// </summary>
        [XmlElement(ElementName = "OccupancyControlType")]
        [DataMember(Name = "OccupancyControlType", EmitDefaultValue = false)]
        public string OccupancyControlTypeForSerialization 
        { 
            // The this qualifier makes the reference go to the property. The property shares its
            // name with its enum type, and the generic argument below still resolves to the enum
            // type.
            get => this.OccupancyControlType?.ToIntegrationString();
            // Used by both XML and JSON deserialization.
            set
            {
                // Null or empty text leaves the control type unset instead of parsing.
                if (string.IsNullOrEmpty(value))
                {
                    // Setting null drops the value from HasData and from both outputs.
                    this.OccupancyControlType = null;
                }
                else
                {
                    // In type-argument position the name resolves to the OccupancyControlType
                    // enum, not to the property.
                    this.OccupancyControlType = value.ParseIntegrationString<OccupancyControlType>();
                }
            } 
        }


        /// <summary>
        /// Indicates whether the Occupancy Sensor is tied to the area or tied to a lamp within the area
        /// </summary>
        [XmlIgnore]
        public OccupancySensorProgrammingType? OccupancySensorProgrammingType
        {
            // Follows the same string-backed pattern as OccupancyControlType, with the property
            // again named after its own enum type.
            get => GetValue<OccupancySensorProgrammingType?>(PropertyType.OccupancySensorProgrammingType);
            set => UpdateValue(PropertyType.OccupancySensorProgrammingType, value);
        }

        /// <summary>
        /// Serializable version of OccupancySensorProgrammingType property
        /// </summary>
        [XmlElement(ElementName = "OccupancySensorProgrammingType")]
        [DataMember(Name = "OccupancySensorProgrammingType", EmitDefaultValue = false)]
        public string OccupancySensorProgrammingTypeForSerialization 
        { 
            // Null becomes a null string, which is omitted from XML and JSON.
            get => this.OccupancySensorProgrammingType?.ToIntegrationString();
            // Shared by both deserializers.
            set
            {
                // Empty input resets the value rather than parsing.
                if (string.IsNullOrEmpty(value))
                {
                    // The reset removes the value from HasData and output.
                    this.OccupancySensorProgrammingType = null;
                }
                else
                {
                    // Parsing is delegated entirely to ParseIntegrationString.
                    this.OccupancySensorProgrammingType = value.ParseIntegrationString<OccupancySensorProgrammingType>();
                }
            }
        }

        /// <summary>
        /// HyperReference to an Occupancy Group that the Area belongs to, used to determine the state of the area. Available only if Area has an Occupancy Sensor.
        /// </summary>
        [XmlElement]
        public OccupancyGroupHyperReference OccupancyGroup
        {
            // OccupancyGroupSpecified is only a null test, so any non-null reference is written to
            // XML and sent as JSON.
            get => GetValue<OccupancyGroupHyperReference>(PropertyType.OccupancyGroup);
            // The JSON form's setter routes here as well.
            set => UpdateValue(PropertyType.OccupancyGroup, value);
        }

        /// <summary>
        /// SerializationSpecified, for the OccupancyGroup property
        /// </summary>
        [XmlIgnore]
        public bool OccupancyGroupSpecified => OccupancyGroup != null;

        /// <summary>
        /// Serializable version of OccupancyGroup property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupancyGroup", EmitDefaultValue = false)]
        public OccupancyGroupHyperReference OccupancyGroupForJsonSerialization { get => OccupancyGroupSpecified ? OccupancyGroup : null; set => OccupancyGroup = value; }


        /// <summary>
        /// HyperReferences to partition walls of the area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PartitionWall")]
        public List<PartitionWallHyperReference> PartitionWall
        {
            // XML wraps the items in a PartitionWall element, each written as PartitionWall. Empty
            // lists are left out of both formats.
            get => GetValue<List<PartitionWallHyperReference>>(PropertyType.PartitionWall);
            // Must stay non-null for PartitionWallSpecified, HasData and Clone.
            set => UpdateValue(PropertyType.PartitionWall, value);
        }

        /// <summary>
        /// SerializationSpecified, for the PartitionWall property.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallSpecified => PartitionWall.Any();

        /// <summary>
        /// Serializable version of PartitionWall property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PartitionWall", EmitDefaultValue = false)]
        public List<PartitionWallHyperReference> PartitionWallForJsonSerialization { get => PartitionWallSpecified ? PartitionWall : null; set => PartitionWall = value; }

        /// <summary>
        /// HyperReferences to the scenes of this area.
        /// </summary>
        [XmlArray(ElementName = "Scene")]
        [XmlArrayItem(ElementName = "Scene")]
        public List<AreaSceneHyperReference> AreaScene
        {
            // On the wire this list is named Scene, not AreaScene. XML writes a Scene wrapper
            // holding Scene items, and JSON uses the member name Scene.
            get => GetValue<List<AreaSceneHyperReference>>(PropertyType.AreaScene);
            // Must stay non-null, because AreaSceneSpecified calls Any.
            set => UpdateValue(PropertyType.AreaScene, value);
        }

        /// <summary>
        /// SerializationSpecified, for the serializable version of AreaScene property.
        /// </summary>
        [XmlIgnore]
        public bool AreaSceneSpecified => AreaScene.Any();

        /// <summary>
        /// Serializable version of AreaScene's property .
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Scene", EmitDefaultValue = false)]
        public List<AreaSceneHyperReference> AreaSceneForJsonSerialization { get => AreaSceneSpecified ? AreaScene : null; set => AreaScene = value; }

        /// <summary>
        /// The shared scenes of the area.
        /// </summary>
        [XmlArray(ElementName = "SharedScene")]
        [XmlArrayItem(ElementName = "SharedScene")]
        public List<SharedSceneHyperReference> SharedScenes
        {
            // Stored under the key SharedSceneHyperReferences. XML names both the wrapper and its
            // items SharedScene, while JSON uses SharedScenes, so the two formats differ in name.
            get => GetValue<List<SharedSceneHyperReference>>(PropertyType.SharedSceneHyperReferences);
            // Must stay non-null, because SharedScenesSpecified calls Any.
            set => UpdateValue(PropertyType.SharedSceneHyperReferences, value);
        }

        /// <summary>
        /// SerializationSpecified, for the SharedSceneHyperReferences property.
        /// </summary>
        [XmlIgnore]
        public bool SharedScenesSpecified => SharedScenes.Any();

        /// <summary>
        /// Serializable version of SharedScenes property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SharedScenes", EmitDefaultValue = false)]
        public List<SharedSceneHyperReference> SharedScenesForJsonSerialization { get => SharedScenesSpecified ? SharedScenes : null; set => SharedScenes = value; }


        /// <summary>
        /// HyperReferences to the shade groups of the area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroup")]
        public List<ShadeGroupHyperReference> ShadeGroup
        {
            // XML wraps the items in a ShadeGroup element, each written as ShadeGroup. JSON uses
            // ShadeGroup, and an empty list is omitted.
            get => GetValue<List<ShadeGroupHyperReference>>(PropertyType.ShadeGroup);
            // Must stay non-null for the Any check and for Clone.
            set => UpdateValue(PropertyType.ShadeGroup, value);
        }

        /// <summary>
        /// SerializationSpecified, for the ShadeGroup property.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupSpecified => ShadeGroup.Any();

        /// <summary>
        /// Serializable version of ShadeGroup property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
        public List<ShadeGroupHyperReference> ShadeGroupForJsonSerialization { get => ShadeGroupSpecified ? ShadeGroup : null; set => ShadeGroup = value; }

        /// <summary>
        /// Size of the area, in square feet.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Size
        {
            // JSON reads the int? directly, so a size of 0 is written and null is omitted. XML
            // uses SizeForXmlSerializer under its Specified guard.
            get => GetValue<int?>(PropertyType.Size);
            // Stored as given. Negative or zero sizes are not rejected here.
            set => UpdateValue(PropertyType.Size, value);
        }

        /// <summary>
        /// Serializable version of the Size property.
        /// </summary>
        [XmlElement(ElementName = "Size")]
        public int SizeForXmlSerializer { get => Size.Value; set => Size = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the Size property.
        /// </summary>
        [XmlIgnore]
        public bool SizeForXmlSerializerSpecified => Size != null;

        /// <summary>
        /// HyperReference to the zones associated with this area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Zone")]
        public List<ZoneHyperReference> Zone
        {
            // XML wraps the items in a Zone element, each written as Zone. JSON uses Zone, and an
            // empty list is omitted.
            get => GetValue<List<ZoneHyperReference>>(PropertyType.Zone);
            // Must stay non-null, because ZoneSpecified calls Any.
            set => UpdateValue(PropertyType.Zone, value);
        }

        /// <summary>
        /// SerializationSpecified, for the Zone property.
        /// </summary>
        [XmlIgnore]
        public bool ZoneSpecified => Zone.Any();

        /// <summary>
        /// Serializable version of Zone property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public List<ZoneHyperReference> ZoneForJsonSerialization { get => ZoneSpecified ? Zone : null; set => Zone = value; }

        /// <summary>
        /// HyperReference to the hyperion settings for the area.
        /// </summary>
        [XmlElement]
        public HyperionSettingsHyperReference HyperionSettings
        {
            // HyperionSettingsSpecified is only a null test, so any non-null reference is written.
            get => GetValue<HyperionSettingsHyperReference>(PropertyType.HyperionSettings);
            // The JSON form's setter routes here too.
            set => UpdateValue(PropertyType.HyperionSettings, value);
        }

        /// <summary>
        /// SerializationSpecified, for the HyperionSettings property
        /// </summary>
        [XmlIgnore]
        public bool HyperionSettingsSpecified => HyperionSettings != null;

        /// <summary>
        /// Serializable version of HyperionSettings property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HyperionSettings", EmitDefaultValue = false)]
        public HyperionSettingsHyperReference HyperionSettingsForJsonSerialization { get => HyperionSettingsSpecified ? HyperionSettings : null; set => HyperionSettings = value; }


        /// <summary>
        /// HyperReferences to the Space Types of the area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "SpaceType")]
        public List<SpaceTypeHyperReference> SpaceTypes
        {
            // Stored under the key SpaceTypeHyperReferences. XML wraps the items in SpaceTypes,
            // each written as SpaceType, and JSON uses SpaceTypes.
            get => GetValue<List<SpaceTypeHyperReference>>(PropertyType.SpaceTypeHyperReferences);
            // Must stay non-null, because SpaceTypesSpecified calls Any.
            set => UpdateValue(PropertyType.SpaceTypeHyperReferences, value);
        }

        /// <summary>
        /// SerializationSpecified, for the SpaceTypeHyperReferences property.
        /// </summary>
        [XmlIgnore]
        public bool SpaceTypesSpecified => SpaceTypes.Any();

        /// <summary>
        /// Serializable version of SpaceTypes property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceTypes", EmitDefaultValue = false)]
        public List<SpaceTypeHyperReference> SpaceTypesForJsonSerialization { get => SpaceTypesSpecified ? SpaceTypes : null; set => SpaceTypes = value; }

        /// <summary>
        /// The maximum allowable high end trim for an area, depending on whether or not there are ballasts associated with the area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableHighEndTrim
        {
            // The same int? pattern as the other numeric settings. HasData tests it through
            // MaxAllowableHighEndTrimForXmlSerializerSpecified, which is the same null check.
            get => GetValue<int?>(PropertyType.MaxAllowableHighEndTrim);
            // No comparison with MinAllowableHighEndTrim happens here, so any pair of values is
            // accepted.
            set => UpdateValue(PropertyType.MaxAllowableHighEndTrim, value);
        }

        /// <summary>
        /// Serializable version of the MaxAllowableHighEndTrim property.
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableHighEndTrim")]
        public int MaxAllowableHighEndTrimForXmlSerializer { get => MaxAllowableHighEndTrim.Value; set => MaxAllowableHighEndTrim = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the MaxAllowableHighEndTrim property.
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableHighEndTrimForXmlSerializerSpecified => MaxAllowableHighEndTrim != null;

        /// <summary>
        /// The minimum allowable high end trim for an area, depending on whether or not there are ballasts associated with the area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinAllowableHighEndTrim
        {
            // Same int? pattern. A value of 0 is written and null is omitted.
            get => GetValue<int?>(PropertyType.MinAllowableHighEndTrim);
            // Stored independently of the other trim limits.
            set => UpdateValue(PropertyType.MinAllowableHighEndTrim, value);
        }

        /// <summary>
        /// Serializable version of the MinAllowableHighEndTrim property.
        /// </summary>
        [XmlElement(ElementName = "MinAllowableHighEndTrim")]
        public int MinAllowableHighEndTrimForXmlSerializer { get => MinAllowableHighEndTrim.Value; set => MinAllowableHighEndTrim = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the MinAllowableHighEndTrim property.
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableHighEndTrimForXmlSerializerSpecified => MinAllowableHighEndTrim != null;

        /// <summary>
        /// The maximum allowable low end trim for an area, depending on whether or not there are ballasts associated with the area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableLowEndTrim
        {
            // Same int? pattern under its own key.
            get => GetValue<int?>(PropertyType.MaxAllowableLowEndTrim);
            // Stored as given.
            set => UpdateValue(PropertyType.MaxAllowableLowEndTrim, value);
        }

        /// <summary>
        /// Serializable version of the MaxAllowableLowEndTrim property.
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableLowEndTrim")]
        public int MaxAllowableLowEndTrimForXmlSerializer { get => MaxAllowableLowEndTrim.Value; set => MaxAllowableLowEndTrim = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the MaxAllowableLowEndTrim property.
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableLowEndTrimForXmlSerializerSpecified => MaxAllowableLowEndTrim != null;

        /// <summary>
        /// The minimum allowable low end trim for an area, depending on whether or not there are ballasts associated with the area.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinAllowableLowEndTrim
        {
            // Same int? pattern. A 0 is still emitted by both serializers.
            get => GetValue<int?>(PropertyType.MinAllowableLowEndTrim);
            // Stored independently of the other limits.
            set => UpdateValue(PropertyType.MinAllowableLowEndTrim, value);
        }

        /// <summary>
        /// Serializable version of the MinAllowableLowEndTrim property.
        /// </summary>
        [XmlElement(ElementName = "MinAllowableLowEndTrim")]
        public int MinAllowableLowEndTrimForXmlSerializer { get => MinAllowableLowEndTrim.Value; set => MinAllowableLowEndTrim = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the MinAllowableLowEndTrim property.
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableLowEndTrimForXmlSerializerSpecified => MinAllowableLowEndTrim != null;

        /// <summary>
        /// Whether or not an area has ballasts, used to determine what end trim values are acceptable, based upon the presence or absence of ballasts
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasBallasts
        {
            // Same bool? pattern: JSON emits false and omits null, and XML writes HasBallasts only
            // while it is set.
            get => GetValue<bool?>(PropertyType.HasBallasts);
            // Changing this does not recompute or validate the trim limits in this class.
            set => UpdateValue(PropertyType.HasBallasts, value);
        }

        /// <summary>
        /// Serializable version of the HasBallasts property.
        /// </summary>
        [XmlElement(ElementName = "HasBallasts")]
        public bool HasBallastsForXmlSerializer { get => HasBallasts.Value; set => HasBallasts = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HasBallasts property.
        /// </summary>
        [XmlIgnore]
        public bool HasBallastsForXmlSerializerSpecified => HasBallasts != null;

        /// <summary>
        /// Indicates whether HVAC is to be used or not.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasHvac
        {
            // Same bool? pattern as the other flags.
            get => GetValue<bool?>(PropertyType.HasHvac);
            // XML deserialization reaches this setter through HasHvacForXmlSerializer.
            set => UpdateValue(PropertyType.HasHvac, value);
        }

        /// <summary>
        /// Serializable version of the HasHvac property.
        /// </summary>
        [XmlElement(ElementName = "HasHvac")]
        public bool HasHvacForXmlSerializer { get => HasHvac.Value; set => HasHvac = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the HasHvac property.
        /// </summary>
        [XmlIgnore]
        public bool HasHvacForXmlSerializerSpecified => HasHvac != null;

        /// <summary>
        /// Area-wide setting for how long the pre-flash/warning lasts, on a per-area basis.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LampPreWarningTime
        {
            // Same int? pattern. A 0 is emitted and null is omitted.
            get => GetValue<int?>(PropertyType.LampPreWarningTime);
            // Stored as given with no range check.
            set => UpdateValue(PropertyType.LampPreWarningTime, value);
        }

        /// <summary>
        /// Serializable version of the LampPreWarningTime property.
        /// </summary>
        [XmlElement(ElementName = "LampPreWarningTime")]
        public int LampPreWarningTimeForXmlSerializer { get => LampPreWarningTime.Value; set => LampPreWarningTime = value; }

        /// <summary>
        /// SerializationSpecified, for the serializable version of the LampPreWarningTime property.
        /// </summary>
        [XmlIgnore]
        public bool LampPreWarningTimeForXmlSerializerSpecified => LampPreWarningTime != null;

        /// <summary>
        /// HyperReferences to Associated Gateways.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "AssociatedGateway")]
        public List<SystemDefinition> AssociatedGateways
        {
            // Holds full SystemDefinition objects rather than hyper references. XML wraps them in
            // AssociatedGateways, each written as AssociatedGateway.
            get => GetValue<List<SystemDefinition>>(PropertyType.AssociatedGateways);
            // Must stay non-null, because AssociatedGatewaysSpecified calls Any and Clone calls
            // ForEach.
            set => UpdateValue(PropertyType.AssociatedGateways, value);
        }

        /// <summary>
        /// SerializationSpecified, for the AssociatedGateways property
        /// </summary>
        [XmlIgnore]
        public bool AssociatedGatewaysSpecified => AssociatedGateways.Any();

        /// <summary>
        /// Serializable version of AssociatedGateways property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AssociatedGateways", EmitDefaultValue = false)]
        public List<SystemDefinition> AssociatedGatewaysForJsonSerialization { get => AssociatedGatewaysSpecified ? AssociatedGateways : null; set => AssociatedGateways = value; }


        /// <summary>
        /// HyperReferences to the Zone Type Groups of the area.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ZoneTypeGroup")]
        public List<ZoneTypeGroupHyperReference> ZoneTypeGroups
        {
            // XML wraps the items in ZoneTypeGroups, each written as ZoneTypeGroup.
            // ZoneTypeGroupsSpecified uses Count > 0, which throws NullReferenceException on a
            // null list rather than ArgumentNullException.
            get => GetValue<List<ZoneTypeGroupHyperReference>>(PropertyType.ZoneTypeGroups);
            // Must stay non-null for the Count check and for Clone.
            set => UpdateValue(PropertyType.ZoneTypeGroups, value);
        }

        /// <summary>
        /// SerializationSpecified, for the ZoneTypeGroups property.
        /// </summary>
        [XmlIgnore]
        public bool ZoneTypeGroupsSpecified => ZoneTypeGroups.Count > 0;

        /// <summary>
        /// Serializable version of ZoneTypeGroups property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ZoneTypeGroups", EmitDefaultValue = false)]
        public List<ZoneTypeGroupHyperReference> ZoneTypeGroupsForJsonSerialization { get => ZoneTypeGroupsSpecified ? ZoneTypeGroups : null; set => ZoneTypeGroups = value; }

        #endregion

        /// <summary>
        /// Gets a value that indicates whether the element has data or not.
        /// </summary>
        public override bool HasData => base.HasData ||
            (AreaNumberSpecified) ||
            (CorrespondingGraphicalRegionSpecified) ||
            (HasOccupancySensor != null) ||
            (HasVacancySensor != null) ||
            (HasFacingDirection != null) ||
            (DaylightingAlwaysEnabled != null) ||
            (DaylightingPropertiesSpecified) ||
            (IsHyperionShadowOverrideEnabled != null) ||
            (HyperionShadowLightLevelThresholdValue != null) ||
            (HyperionShadowVisorPosition != null) ||
            (IsHyperionBrightnessOverrideEnabled != null) ||
            (HyperionBrightLightLevelThresholdValue != null) ||
            (HyperionBrightVisorPosition != null) ||
            (HyperionMinTimeBetweenShadeMovements != null) ||
            (LockableDevicesSpecified) ||
            (OccupancyControlType != null) ||
            (OccupancySensorProgrammingType != null) ||
            (OccupancyGroupSpecified) ||
            (ParentAreaSpecified) ||
            (PartitionWallSpecified) ||
            (ChildAreaSpecified) ||
            (AreaSceneSpecified) ||
            (ShadeGroupSpecified) ||
            (Size != null) ||
            (SpaceTypesSpecified) ||
            (ZoneSpecified) ||
            (HyperionSettingsSpecified) ||
            (MaxAllowableHighEndTrimForXmlSerializerSpecified) ||
            (MinAllowableHighEndTrimForXmlSerializerSpecified) ||
            (MaxAllowableLowEndTrimForXmlSerializerSpecified) ||
            (MinAllowableLowEndTrimForXmlSerializerSpecified) ||
            (HasBallasts != null) ||
            (LampPreWarningTimeForXmlSerializerSpecified) ||
            (HasHvac != null) ||
            (SharedScenesSpecified) ||
            (AssociatedGatewaysSpecified) ||
            (ZoneTypeGroupsSpecified);

        /// <summary>
        /// Creates a deep copy of this instance, including HyperReference type objects.
        /// </summary>
        public override object Clone()
        {
            // Builds the copy through the full constructor. That constructor also creates empty
            // lists and wraps the parent again. Each `x == null ? null : (T?)x` yields the same
            // nullable value, which value semantics copy. String.Clone returns the same reference,
            // so the copy shares the immutable strings. Reference members are copied with their
            // own Clone, and ParentArea is unwrapped to its Area first. For example, a ParentArea
            // wrapper whose Area is null becomes a fresh wrapper around null.
            var areaDefinition = new AreaDefinition(
                id: Id == null ? null : (int?)Id,
                name: Name == null ? null : (string)Name.Clone(),
                href: Href == null ? null : (string)Href.Clone(),
                sortOrder: SortOrder == null ? null : (int?)SortOrder,
                areaFullPath: AreaFullPath == null ? null : (string)AreaFullPath.Clone(),
                areaNumber: AreaNumber == null ? null : (string)AreaNumber.Clone(),
                areaType: AreaType,
                correspondingGraphicalRegion: CorrespondingGraphicalRegion == null ? null : (GraphicalRegionHyperReference)CorrespondingGraphicalRegion.Clone(),
                hasControllableZones: HasControllableZones == null ? null : (bool?)HasControllableZones,
                hasOccupancySensor: HasOccupancySensor == null ? null : (bool?)HasOccupancySensor,
                hasVacancySensor: HasVacancySensor == null ? null : (bool?)HasVacancySensor,
                isLeaf: IsLeaf == null ? null : (bool?)IsLeaf,
                hasFacingDirection: HasFacingDirection == null ? null : (bool?)HasFacingDirection,
                isHyperionShadowOverrideEnabled: IsHyperionShadowOverrideEnabled == null ? null : (HyperionSensorOverrideStatus?)IsHyperionShadowOverrideEnabled,
                hyperionShadowLightLevelThresholdValue: HyperionShadowLightLevelThresholdValue == null ? null : (int?)HyperionShadowLightLevelThresholdValue,
                hyperionShadowVisorPosition: HyperionShadowVisorPosition == null ? null : (int?)HyperionShadowVisorPosition,
                isHyperionBrightnessOverrideEnabled: IsHyperionBrightnessOverrideEnabled == null ? null : (HyperionSensorOverrideStatus?)IsHyperionBrightnessOverrideEnabled,
                hyperionBrightLightLevelThresholdValue: HyperionBrightLightLevelThresholdValue == null ? null : (int?)HyperionBrightLightLevelThresholdValue,
                hyperionBrightVisorPosition: HyperionBrightVisorPosition == null ? null : (int?)HyperionBrightVisorPosition,
                hyperionMinTimeBetweenShadeMovements: HyperionMinTimeBetweenShadeMovements == null ? null : (int?)HyperionMinTimeBetweenShadeMovements,
                daylightingAlwaysEnabled: DaylightingAlwaysEnabled == null ? null : (bool?)DaylightingAlwaysEnabled,
                daylightingProperties: DaylightingProperties == null ? null : (AreaDaylightingProperties)DaylightingProperties.Clone(),
                size: Size == null ? null : (int?)Size,
                occupancyControlType: OccupancyControlType == null ? null : (OccupancyControlType?)OccupancyControlType,
                occupancySensorProgrammingType: OccupancySensorProgrammingType == null ? null : (OccupancySensorProgrammingType?)OccupancySensorProgrammingType,
                occupancyGroup: OccupancyGroup == null ? null : (OccupancyGroupHyperReference)OccupancyGroup.Clone(),
                parentArea: ParentArea?.Area == null ? null : (AreaHyperReference)ParentArea.Area.Clone(),
                hyperionSettings: HyperionSettings == null ? null : (HyperionSettingsHyperReference)HyperionSettings.Clone(),
                maxAllowableHighEndTrim: MaxAllowableHighEndTrim == null ? null : (int?)MaxAllowableHighEndTrim,
                minAllowableHighEndTrim: MinAllowableHighEndTrim == null ? null : (int?)MinAllowableHighEndTrim,
                maxAllowableLowEndTrim: MaxAllowableLowEndTrim == null ? null : (int?)MaxAllowableLowEndTrim,
                minAllowableLowEndTrim: MinAllowableLowEndTrim == null ? null : (int?)MinAllowableLowEndTrim,
                hasBallasts: HasBallasts == null ? null : (bool?)HasBallasts,
                lampPreWarningTime: LampPreWarningTime == null ? null : (int?)LampPreWarningTime,
                hasHvac: HasHvac == null ? null : (bool?)HasHvac,
                areaState: AreaState);

            //Do a clone operation on HyperReference type objects in the collections.
            // Clone Area scenes.
            AreaScene.ForEach(areaSceneHyperReference =>
            {
                // Each scene reference is cloned into the list that the constructor just created
                // empty, so source and copy share no list or item. ForEach would throw if the
                // source list were null.
                areaDefinition.AreaScene.Add((AreaSceneHyperReference)areaSceneHyperReference.Clone());

            });

            // Clone child areas.
            ChildArea.ForEach(areaHyperReference =>
            {
                // Child area references are copied one by one, keeping their source order.
                areaDefinition.ChildArea.Add((AreaHyperReference)areaHyperReference.Clone());
            });
            //Clone lockable devices.
            LockableDevices.ForEach(deviceHyperReference =>
            {
                // Lockable device references are copied item by item.
                areaDefinition.LockableDevices.Add((DeviceHyperReference)deviceHyperReference.Clone());
            });
            // Clone partition walls.
            PartitionWall.ForEach(partitionWallHyperReference =>
            {
                // Partition wall references are copied item by item.
                areaDefinition.PartitionWall.Add((PartitionWallHyperReference)partitionWallHyperReference.Clone());
            });
            // Clone shade groups.
            ShadeGroup.ForEach(shadeGroupHyperReference =>
            {
                // Shade group references are copied item by item.
                areaDefinition.ShadeGroup.Add((ShadeGroupHyperReference)shadeGroupHyperReference.Clone());
            });
            // Clone space types
            SpaceTypes.ForEach(spacetypeHyperReference =>
            {
                // Space type references are copied item by item.
                areaDefinition.SpaceTypes.Add((SpaceTypeHyperReference)spacetypeHyperReference.Clone());
            });
            // Clone Zones
            Zone.ForEach(zoneHyperReference =>
            {
                // Zone references are copied item by item, keeping order.
                areaDefinition.Zone.Add((ZoneHyperReference)zoneHyperReference.Clone());
            });
            // Clone Shared Scenes
            SharedScenes.ForEach(sharedSceneHyperReference =>
            {
                // Shared scene references are copied item by item.
                areaDefinition.SharedScenes.Add((SharedSceneHyperReference)sharedSceneHyperReference.Clone());
            });
            // Clone Associated Gateways.
            AssociatedGateways.ForEach(gateways =>
            {
                // Each gateway is a full SystemDefinition, so its own Clone decides how deep the
                // copy goes.
                areaDefinition.AssociatedGateways.Add((SystemDefinition)gateways.Clone());
            });
            // Clone Zone Type Groups.
            ZoneTypeGroups.ForEach(zoneTypeGroupHyperReference =>
            {
                // Zone type group references are copied item by item.
                areaDefinition.ZoneTypeGroups.Add((ZoneTypeGroupHyperReference)zoneTypeGroupHyperReference.Clone());
            });
            // The copy holds only what the constructor arguments and these ten lists carry. Any
            // other keyed value is not transferred.
            return areaDefinition;
        }

        /// <summary>
        /// Returns a collection of PropertyType values that are allowed to be set in this object.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's keys to the base set. Concat is lazy, so the combined sequence
            // is built only when enumerated. Each property above reads and writes one of these
            // keys, or one from the base.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.AreaNumber,
                PropertyType.DaylightingGroup,
                PropertyType.CorrespondingGraphicalRegion,
                PropertyType.HasOccupancySensor,
                PropertyType.HasVacancySensor,
                PropertyType.DaylightingAlwaysEnabled,
                PropertyType.DaylightingProperties,
                PropertyType.IsHyperionShadowOverrideEnabled,
                PropertyType.HasFacingDirection,
                PropertyType.HyperionShadowLightLevelThresholdValue,
                PropertyType.HyperionShadowVisorPosition,
                PropertyType.IsHyperionBrightnessOverrideEnabled,
                PropertyType.HyperionBrightLightLevelThresholdValue,
                PropertyType.HyperionBrightVisorPosition,
                PropertyType.HyperionMinTimeBetweenShadeMovements,
                PropertyType.LockableDevices,
                PropertyType.OccupancyGroup,
                PropertyType.ParentArea,
                PropertyType.ChildArea,
                PropertyType.OccupancyControlType,
                PropertyType.OccupancySensorProgrammingType,
                PropertyType.PartitionWall,
                PropertyType.AreaScene,
                PropertyType.SharedSceneHyperReferences,
                PropertyType.ShadeGroup,
                PropertyType.Size,
                PropertyType.Zone,
                PropertyType.HyperionSettings,
                PropertyType.SpaceTypeHyperReferences,
                PropertyType.MaxAllowableHighEndTrim,
                PropertyType.MinAllowableHighEndTrim,
                PropertyType.MaxAllowableLowEndTrim,
                PropertyType.MinAllowableLowEndTrim,
                PropertyType.HasBallasts,
                PropertyType.LampPreWarningTime,
                PropertyType.HasHvac,
                PropertyType.AssociatedGateways,
                PropertyType.ZoneTypeGroups
            });
        }

        /// <summary>
        /// Initialize the object instance.
        /// </summary>
        protected override void Initialize()
        {
            // Call the base class's method.
            base.Initialize();

            // Initialize collections.
            CreateCollections();
        }

        /// <summary>
        /// Gives every list property a new empty list. It is called from the full constructor
        /// and Initialize. Calling it again discards the existing
        /// lists and their items.
        /// </summary>
        private void CreateCollections()
        {
            // Stored under the AreaScene key that AreaScene reads.
            AreaScene = new List<AreaSceneHyperReference>();
            // The child area list starts empty, so ChildAreaSpecified is false until an item is
            // added.
            ChildArea = new List<AreaHyperReference>();
            LockableDevices = new List<DeviceHyperReference>();
            PartitionWall = new List<PartitionWallHyperReference>();
            ShadeGroup = new List<ShadeGroupHyperReference>();
            SpaceTypes = new List<SpaceTypeHyperReference>();
            Zone = new List<ZoneHyperReference>();
            // SharedScenes stores under the key SharedSceneHyperReferences, not one named after
            // the property.
            SharedScenes = new List<SharedSceneHyperReference>();
            AssociatedGateways = new List<SystemDefinition>();
            // ZoneTypeGroups is the only list checked with Count, so it too must be non-null
            // before serialization.
            ZoneTypeGroups = new List<ZoneTypeGroupHyperReference>();
        }
    }
}
