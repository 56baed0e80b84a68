/*
 * Holds the live status of one area as a set of optional values keyed by PropertyType, read and
 * written through the GetValue and UpdateValue helpers of PropertyValueObjectBase, so an unset
 * member reads as null. Each member appears once as a typed property and again through forms meant
 * for the serializers. Plain numbers and flags get a non-nullable XML twin plus a Specified flag.
 * Enums travel as integration strings for both XML and JSON. Nested objects, trim strings and the
 * variable list are emitted only when they carry data. HasData, Clone, the allowable-key list and
 * the full constructor each enumerate every member, so a new member has to be added to all four.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;
using System.Runtime.Serialization;

#nullable enable

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    /// <summary>
    /// Marked for both XmlSerializer and data contract serialization; in a DataContract type only
    /// members with DataMember are written, so each member has exactly one DataMember-bearing form,
    /// while the XML attributes sit on another form where the two formats differ.
    /// </summary>
    [XmlType]
    [DataContract]
    public class AreaStatus : PropertyValueObjectBase
    {
        #region Constructors
        /// <summary>
        /// Leaves every member unset, so HasData is false; XmlSerializer needs a public
        /// parameterless constructor like this one to build the object before it assigns
        /// properties.
        /// </summary>
        public AreaStatus() : base() { }

        /// <summary>
        /// Hands an existing keyed value dictionary to the base class instead of assigning members
        /// one by one through the setters.
        /// </summary>
        public AreaStatus(PropertyValueDictionary values)
            : base(values)
        { }

        /// <summary>
        /// Builds a status that names only the area, passing null for every other member; the four
        /// trailing positional nulls fill variableStatuses, guestPresenceDetectionRoomStatus,
        /// roomAutomationState and doNotDisturbMode in that order.
        /// </summary>
        public AreaStatus(
            AreaHyperReference areaHyperReference)
            : this(areaHyperReference: areaHyperReference, isOn: null, level: null, currentScene: null, daylightingState: null, occupancyStatus: null, unoccupiedLevel: null, occupiedLevel: null, additionalOccupancyTimeout: null, afterHoursTimeout: null, blinkWarnTimeout: null, occupancyMode: null, numberOfLampsFailed: null, numberofDevicesFailed: null, hyperionEnableState: null, instantaneousPower: null, instantaneousMaxPower: null, activeAlertCounts: null, targetSetPoint: null, highEndTrim: null, lowEndTrim: null, failedBallastCount: null, occupancyActiveState: null, spaceUtilization: null, meterPowerUsagePercentage: null, null, null, null, null)
        { }
        /// <summary>
        /// Same as the area-only form but also carries the two power readings, for example 120 for
        /// InstantaneousPower and 400 for InstantaneousMaxPower, with every other member passed as
        /// null.
        /// </summary>
        public AreaStatus(
            AreaHyperReference areaHyperReference,
            int? instantaneousPower,
            int? instantaneousMaxPower
            )
            : this(areaHyperReference: areaHyperReference, isOn: null, level: null, currentScene: null, daylightingState: null, occupancyStatus: null, unoccupiedLevel: null, occupiedLevel: null, additionalOccupancyTimeout: null, afterHoursTimeout: null, blinkWarnTimeout: null, occupancyMode: null, numberOfLampsFailed: null, numberofDevicesFailed: null, hyperionEnableState: null, instantaneousPower: instantaneousPower, instantaneousMaxPower: instantaneousMaxPower, activeAlertCounts: null, targetSetPoint: null, highEndTrim: null, lowEndTrim: null, failedBallastCount: null, occupancyActiveState: null, spaceUtilization: null, meterPowerUsagePercentage: null, null, null, null, null)
        { }
        /// <summary>
        /// Full constructor that the two shorter ones and Clone all end in; every argument is
        /// assigned through its property setter, which stores it under that member's PropertyType
        /// key.
        /// </summary>
        public AreaStatus(
            AreaHyperReference? areaHyperReference,
            bool? isOn,
            float? level,
            int? currentScene,
            DaylightingState? daylightingState,
            OccupancyStatus? occupancyStatus,
            OccupancyLevel? unoccupiedLevel,
            OccupancyLevel? occupiedLevel,
            int? additionalOccupancyTimeout,
            int? afterHoursTimeout,
            int? blinkWarnTimeout,
            OccupancyMode? occupancyMode,
            int? numberOfLampsFailed,
            int? numberofDevicesFailed,
            HyperionEnableState? hyperionEnableState,
            int? instantaneousPower,
            int? instantaneousMaxPower,
            ActiveAlertCounts? activeAlertCounts,
            int? targetSetPoint,
            string? highEndTrim,
            string? lowEndTrim,
            int? failedBallastCount,
            OccupancyActiveState? occupancyActiveState,
            double? spaceUtilization,
            double? meterPowerUsagePercentage,
            List<VariableStatus>? variableStatuses,
            GuestPresenceDetectionRoomStatus? guestPresenceDetectionRoomStatus,
            RoomAutomationState? roomAutomationState,
            DoNotDisturbMode? doNotDisturbMode)
        {
            // Only the area reference is cloned here; the occupancy levels, alert counts and the
            // variable status list are assigned as passed, so Clone copies those itself before
            // calling this constructor.
            Area = areaHyperReference == null ? null : (AreaHyperReference)areaHyperReference.Clone();
            IsOn = isOn;
            Level = level;
            CurrentScene = currentScene;
            DaylightingState = daylightingState;
            OccupancyStatus = occupancyStatus;
            UnoccupiedLevel = unoccupiedLevel;
            OccupiedLevel = occupiedLevel;
            AdditionalOccupancyTimeout = additionalOccupancyTimeout;
            AfterHoursTimeout = afterHoursTimeout;
            BlinkWarnTimeout = blinkWarnTimeout;
            OccupancyMode = occupancyMode;
            NumberOfLampsFailed = numberOfLampsFailed;
            // The parameter is spelled numberofDevicesFailed, unlike the property, so callers
            // using named arguments must match that spelling exactly.
            NumberOfDevicesFailed = numberofDevicesFailed;
            HyperionEnableState = hyperionEnableState;
            InstantaneousPower = instantaneousPower;
            InstantaneousMaxPower = instantaneousMaxPower;
            ActiveAlertCount = activeAlertCounts;
            TargetSetPoint = targetSetPoint;
            HighEndTrim = highEndTrim;
            LowEndTrim = lowEndTrim;
            FailedBallastCount = failedBallastCount;
            OccupancyActiveState = occupancyActiveState;
            SpaceUtilization = spaceUtilization;
            MeterPowerUsagePercentage = meterPowerUsagePercentage;
            VariableStatuses = variableStatuses;
            GuestPresenceDetectionRoomStatus = guestPresenceDetectionRoomStatus;
            RoomAutomationState = roomAutomationState;
            DoNotDisturbMode = doNotDisturbMode;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Written as an XML element only while AreaSpecified is true; it has no DataMember, so
        /// JSON output goes through AreaForJsonSerializer instead.
        /// </summary>
        [XmlElement]
        public AreaHyperReference? Area
        {
            get { return this.GetValue<AreaHyperReference?>(PropertyType.AreaHyperReference); }
            set { this.UpdateValue(PropertyType.AreaHyperReference, value); }
        }

        /// <summary>
        /// Follows XmlSerializer's MemberSpecified naming convention for Area: a reference that
        /// exists but reports no data is treated the same as a missing one, and it has no setter,
        /// so it only governs output.
        /// </summary>
        [XmlIgnore]
        public bool AreaSpecified
        {
            get { return this.Area != null && this.Area.HasData; }
        }

        /// <summary>
        /// JSON form of Area: the getter yields null unless AreaSpecified is true, so with
        /// EmitDefaultValue false an area reference without data produces no Area member at all.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public AreaHyperReference? AreaForJsonSerializer
        {
            get
            {
                if (this.AreaSpecified)
                {
                    return this.Area;
                }

                return null;
            }
            set
            {
                // Unlike the getter, the setter does no filtering and stores whatever reference
                // the deserializer supplies, even one without data.
                this.Area = value;
            }
        }

        /// <summary>
        /// Nullable flag kept out of XML and written to JSON as IsOn; because the default of bool?
        /// is null, EmitDefaultValue false drops only an unset value, and false is still written.
        /// </summary>
        [XmlIgnore]
        #pragma warning disable CA1720
        [DataMember(Name = "IsOn", EmitDefaultValue = false)]
        [StatusProperty(true)]
        public bool? IsOn
        {
            get { return this.GetValue<bool?>(PropertyType.IsOn); }
            set { this.UpdateValue(PropertyType.IsOn, value); }
        }

        /// <summary>
        /// Non-nullable XML twin of IsOn; XmlSerializer reads it only when
        /// IsOnForXmlSerializerSpecified is true, since reading Value while IsOn is null throws
        /// InvalidOperationException. On reading XML the element's value is stored back into IsOn.
        /// </summary>
        [XmlElement(ElementName = "IsOn")]
        #pragma warning restore CA1720
        public bool IsOnForXmlSerializer
        {
            get { return this.IsOn.Value; }
            set { this.IsOn = value; }
        }

        /// <summary>
        /// Suppresses the IsOn element only when IsOn is null; an explicit false still produces an
        /// element, so off and unknown stay distinct in XML.
        /// </summary>
        [XmlIgnore]
        public bool IsOnForXmlSerializerSpecified
        {
            get { return this.IsOn.HasValue; }
        }

        /// <summary>
        /// Single property used for XML directly, with LevelSpecified deciding whether the element
        /// appears; it has no DataMember, so JSON goes through LevelForJsonSerializer.
        /// </summary>
        [XmlElement]
        #pragma warning disable CA2227 
        [StatusProperty(true)]
        public float? Level
        {
            get { return this.GetValue<float?>(PropertyType.Level); }
            set { this.UpdateValue(PropertyType.Level, value); }
        }
        #pragma warning restore CA2227 
        /// <summary>
        /// True for any stored level, including 0, so an area dimmed to 0 still emits a Level
        /// element; only an unset level is omitted.
        /// </summary>
        [XmlIgnore]
        public bool LevelSpecified
        {
            get { return this.Level.HasValue; }
        }

        /// <summary>
        /// Returns Level only when LevelSpecified; since that flag is just HasValue, the result
        /// always equals Level, and EmitDefaultValue false drops it only when it is null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public float? LevelForJsonSerializer
        {
            get
            {
                if (this.LevelSpecified)
                {
                    return this.Level;
                }

                return null;
            }
            set
            {
                this.Level = value;
            }
        }

        /// <summary>
        /// Same split as IsOn: the nullable value is written to JSON under its own name and the XML
        /// element comes from CurrentSceneForXmlSerializer; a scene number of 0 is written, only
        /// null is omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? CurrentScene
        {
            get { return this.GetValue<int?>(PropertyType.CurrentScene); }
            set { this.UpdateValue(PropertyType.CurrentScene, value); }
        }

        /// <summary>
        /// Reading Value throws if CurrentScene is null, so this is only read when
        /// CurrentSceneForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "CurrentScene")]
        public int CurrentSceneForXmlSerializer
        {
            get { return this.CurrentScene.Value; }
            set { this.CurrentScene = value; }
        }

        [XmlIgnore]
        public bool CurrentSceneForXmlSerializerSpecified
        {
            get { return this.CurrentScene.HasValue; }
        }

        #pragma warning disable CA1720
        /// <summary>
        /// Typed enum kept out of both formats; XML and JSON see it only as the string produced by
        /// DaylightingStateForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public DaylightingState? DaylightingState
        {
            get { return this.GetValue<DaylightingState?>(PropertyType.DaylightingState); }
            set { this.UpdateValue(PropertyType.DaylightingState, value); }
        }

        /// <summary>
        /// Shared XML and JSON form: the getter converts through ToIntegrationString and returns
        /// null when unset, and a null string is left out both as an XML element and, with
        /// EmitDefaultValue false, as a JSON member.
        /// </summary>
        [XmlElement(ElementName = "DaylightingState")]
        [DataMember(Name = "DaylightingState", EmitDefaultValue = false)]
        public string? DaylightingStateForSerialization
        {
            get
            {
                return this.DaylightingState.HasValue ? this.DaylightingState.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null and empty text both clear the state, so an empty DaylightingState element
                // read from XML yields null instead of being passed to ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    this.DaylightingState = null;
                }
                else
                {
                    this.DaylightingState = value.ParseIntegrationString<DaylightingState>();
                }
            }
        }

        /// <summary>
        /// Typed occupancy status, kept out of both formats in favour of its string form below.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public OccupancyStatus? OccupancyStatus
        {
            get { return this.GetValue<OccupancyStatus?>(PropertyType.OccupancyStatus); }
            set { this.UpdateValue(PropertyType.OccupancyStatus, value); }
        }
        #pragma warning restore CA1720
        /// <summary>
        /// Converts OccupancyStatus to and from its integration string; an unset status gives null
        /// and is omitted from XML and JSON alike.
        /// </summary>
        [XmlElement(ElementName = "OccupancyStatus")]
        [DataMember(Name = "OccupancyStatus", EmitDefaultValue = false)]
        public string? OccupancyStatusForSerialization
        {
            get
            {
                return this.OccupancyStatus.HasValue ? this.OccupancyStatus.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty input clears the status rather than being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.OccupancyStatus = null;
                }
                else
                {
                    this.OccupancyStatus = value.ParseIntegrationString<OccupancyStatus>();
                }
            }
        }

        /// <summary>
        /// Nested object written as an XML element when UnoccupiedLevelSpecified is true, and to
        /// JSON only through UnoccupiedLevelForJsonSerializer, since it carries no DataMember.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public OccupancyLevel? UnoccupiedLevel
        {
            get { return this.GetValue<OccupancyLevel?>(PropertyType.UnoccupiedLevel); }
            set { this.UpdateValue(PropertyType.UnoccupiedLevel, value); }
        }

        /// <summary>
        /// An OccupancyLevel that reports no data counts as absent, for XML output, JSON output and
        /// HasData alike.
        /// </summary>
        [XmlIgnore]
        public bool UnoccupiedLevelSpecified
        {
            get { return this.UnoccupiedLevel != null && this.UnoccupiedLevel.HasData; }
        }

        /// <summary>
        /// Yields null unless UnoccupiedLevelSpecified, so an empty level object is dropped from
        /// JSON; the setter stores whatever it is given.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UnoccupiedLevel", EmitDefaultValue = false)]
        public OccupancyLevel? UnoccupiedLevelForJsonSerializer
        {
            get
            {
                if (this.UnoccupiedLevelSpecified)
                {
                    return this.UnoccupiedLevel;
                }

                return null;
            }
            set
            {
                this.UnoccupiedLevel = value;
            }
        }

        /// <summary>
        /// Same arrangement as UnoccupiedLevel: XML element gated by OccupiedLevelSpecified, JSON
        /// through OccupiedLevelForJsonSerializer.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public OccupancyLevel? OccupiedLevel
        {
            get { return this.GetValue<OccupancyLevel?>(PropertyType.OccupiedLevel); }
            set { this.UpdateValue(PropertyType.OccupiedLevel, value); }
        }

        /// <summary>
        /// Null and data-less OccupiedLevel objects are both treated as absent.
        /// </summary>
        [XmlIgnore]
        public bool OccupiedLevelSpecified
        {
            get { return this.OccupiedLevel != null && this.OccupiedLevel.HasData; }
        }

        /// <summary>
        /// JSON form of OccupiedLevel, returning null when it holds no data so that
        /// EmitDefaultValue false omits it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupiedLevel", EmitDefaultValue = false)]
        public OccupancyLevel? OccupiedLevelForJsonSerializer
        {
            get
            {
                if (this.OccupiedLevelSpecified)
                {
                    return this.OccupiedLevel;
                }

                return null;
            }
            set
            {
                this.OccupiedLevel = value;
            }
        }

        /// <summary>
        /// Typed enum kept out of both formats; OccupancyActiveStateForSerialization carries it as
        /// text.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public OccupancyActiveState? OccupancyActiveState
        {
            get { return this.GetValue<OccupancyActiveState?>(PropertyType.OccupancyActiveState); }
            set { this.UpdateValue(PropertyType.OccupancyActiveState, value); }
        }

        /// <summary>
        /// A null state yields a null string, which is omitted from both outputs; on input, null or
        /// empty text clears the state and anything else goes through ParseIntegrationString.
        /// </summary>
        [XmlElement(ElementName = "OccupancyActiveState")]
        [DataMember(Name = "OccupancyActiveState", EmitDefaultValue = false)]
        public string? OccupancyActiveStateForSerialization
        {
            get { return this.OccupancyActiveState.HasValue ? this.OccupancyActiveState.Value.ToIntegrationString() : null; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.OccupancyActiveState = null;
                }
                else
                {
                    this.OccupancyActiveState = value.ParseIntegrationString<OccupancyActiveState>();
                }
            }
        }

        /// <summary>
        /// Nullable timeout written to JSON under its own name; 0 is written because only null
        /// counts as the default for int?.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? AdditionalOccupancyTimeout
        {
            get { return this.GetValue<int?>(PropertyType.AdditionalOccupancyTimeout); }
            set { this.UpdateValue(PropertyType.AdditionalOccupancyTimeout, value); }
        }

        /// <summary>
        /// XML twin of AdditionalOccupancyTimeout, read only while the Specified flag below is true
        /// because Value throws when the timeout is unset.
        /// </summary>
        [XmlElement(ElementName = "AdditionalOccupancyTimeout")]
        public int AdditionalOccupancyTimeoutForXmlSerializer
        {
            get { return this.AdditionalOccupancyTimeout.Value; }
            set { this.AdditionalOccupancyTimeout = value; }
        }

        /// <summary>
        /// Omits the AdditionalOccupancyTimeout element only when the timeout is null.
        /// </summary>
        [XmlIgnore]
        public bool AdditionalOccupancyTimeoutForXmlSerializerSpecified
        {
            get { return this.AdditionalOccupancyTimeout.HasValue; }
        }

        /// <summary>
        /// Same pattern as AdditionalOccupancyTimeout: nullable value for JSON, non-nullable twin
        /// for XML.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? AfterHoursTimeout
        {
            get { return this.GetValue<int?>(PropertyType.AfterHoursTimeout); }
            set { this.UpdateValue(PropertyType.AfterHoursTimeout, value); }
        }

        /// <summary>
        /// Read only when AfterHoursTimeoutForXmlSerializerSpecified is true; the setter stores the
        /// parsed value back into AfterHoursTimeout.
        /// </summary>
        [XmlElement(ElementName = "AfterHoursTimeout")]
        public int AfterHoursTimeoutForXmlSerializer
        {
            get { return this.AfterHoursTimeout.Value; }
            set { this.AfterHoursTimeout = value; }
        }

        [XmlIgnore]
        public bool AfterHoursTimeoutForXmlSerializerSpecified
        {
            get { return this.AfterHoursTimeout.HasValue; }
        }

        /// <summary>
        /// Nullable timeout written to JSON directly; its XML element is supplied by
        /// BlinkWarnTimeoutForXmlSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? BlinkWarnTimeout
        {
            get { return this.GetValue<int?>(PropertyType.BlinkWarnTimeout); }
            set { this.UpdateValue(PropertyType.BlinkWarnTimeout, value); }
        }

        /// <summary>
        /// Throws on read when BlinkWarnTimeout is null, so XmlSerializer relies on the Specified
        /// flag below to skip it.
        /// </summary>
        [XmlElement(ElementName = "BlinkWarnTimeout")]
        public int BlinkWarnTimeoutForXmlSerializer
        {
            get { return this.BlinkWarnTimeout.Value; }
            set { this.BlinkWarnTimeout = value; }
        }

        [XmlIgnore]
        public bool BlinkWarnTimeoutForXmlSerializerSpecified
        {
            get { return this.BlinkWarnTimeout.HasValue; }
        }

        /// <summary>
        /// Typed occupancy mode, serialized only as text through OccupancyModeForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public OccupancyMode? OccupancyMode
        {
            get { return this.GetValue<OccupancyMode?>(PropertyType.OccupancyMode); }
            set { this.UpdateValue(PropertyType.OccupancyMode, value); }
        }

        /// <summary>
        /// Turns OccupancyMode into its integration string and back; an unset mode gives null and
        /// is omitted from XML and JSON.
        /// </summary>
        [XmlElement(ElementName = "OccupancyMode")]
        [DataMember(Name = "OccupancyMode", EmitDefaultValue = false)]
        public string? OccupancyModeForSerialization
        {
            get
            {
                return this.OccupancyMode.HasValue ? this.OccupancyMode.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty text clears the mode instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.OccupancyMode = null;
                }
                else
                {
                    this.OccupancyMode = value.ParseIntegrationString<OccupancyMode>();
                }
            }
        }

        /// <summary>
        /// Count of failed lamps, written to JSON as a nullable value; a count of 0 is still
        /// written, which keeps it distinct from an unknown count.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? NumberOfLampsFailed
        {
            get { return this.GetValue<int?>(PropertyType.NumberOfLampsFailed); }
            set { this.UpdateValue(PropertyType.NumberOfLampsFailed, value); }
        }

        /// <summary>
        /// XML twin of NumberOfLampsFailed, read only while
        /// NumberOfLampsFailedForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "NumberOfLampsFailed")]
        public int NumberOfLampsFailedForXmlSerializer
        {
            get { return this.NumberOfLampsFailed.Value; }
            set { this.NumberOfLampsFailed = value; }
        }

        [XmlIgnore]
        public bool NumberOfLampsFailedForXmlSerializerSpecified
        {
            get { return this.NumberOfLampsFailed.HasValue; }
        }

        /// <summary>
        /// Count of failed devices, same nullable-for-JSON and twin-for-XML arrangement as
        /// NumberOfLampsFailed.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? NumberOfDevicesFailed
        {
            get { return this.GetValue<int?>(PropertyType.NumberOfDevicesFailed); }
            set { this.UpdateValue(PropertyType.NumberOfDevicesFailed, value); }
        }

        /// <summary>
        /// Reading Value throws while NumberOfDevicesFailed is null, so this is only read when its
        /// Specified flag is true.
        /// </summary>
        [XmlElement(ElementName = "NumberOfDevicesFailed")]
        public int NumberOfDevicesFailedForXmlSerializer
        {
            get { return this.NumberOfDevicesFailed.Value; }
            set { this.NumberOfDevicesFailed = value; }
        }

        [XmlIgnore]
        public bool NumberOfDevicesFailedForXmlSerializerSpecified
        {
            get { return this.NumberOfDevicesFailed.HasValue; }
        }

        /// <summary>
        /// Typed enable state kept out of both formats; its text form below is what gets
        /// serialized.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HyperionEnableState? HyperionEnableState
        {
            get { return this.GetValue<HyperionEnableState?>(PropertyType.HyperionEnableState); }
            set { this.UpdateValue(PropertyType.HyperionEnableState, value); }
        }

        /// <summary>
        /// Converts HyperionEnableState through its integration string; an unset state gives null
        /// and is omitted.
        /// </summary>
        [XmlElement(ElementName = "HyperionEnableState")]
        [DataMember(Name = "HyperionEnableState", EmitDefaultValue = false)]
        public string? HyperionEnableStateForSerialization
        {
            get { return this.HyperionEnableState.HasValue ? this.HyperionEnableState.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty text clears the state instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.HyperionEnableState = null;
                }
                else
                {
                    this.HyperionEnableState = value.ParseIntegrationString<HyperionEnableState>();
                }
            }
        }

        /// <summary>
        /// Nullable power reading written to JSON directly; a reading of 0 is written, only null is
        /// omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? InstantaneousPower
        {
            get { return this.GetValue<int?>(PropertyType.InstantaneousPower); }
            set { this.UpdateValue(PropertyType.InstantaneousPower, value); }
        }

        /// <summary>
        /// XML twin of InstantaneousPower, read only while
        /// InstantaneousPowerForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "InstantaneousPower")]
        public int InstantaneousPowerForXmlSerializer
        {
            get { return this.InstantaneousPower.Value; }
            set { this.InstantaneousPower = value; }
        }

        [XmlIgnore]
        public bool InstantaneousPowerForXmlSerializerSpecified
        {
            get { return this.InstantaneousPower.HasValue; }
        }

        /// <summary>
        /// Nullable maximum power reading, handled like InstantaneousPower.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? InstantaneousMaxPower
        {
            get { return this.GetValue<int?>(PropertyType.InstantaneousMaxPower); }
            set { this.UpdateValue(PropertyType.InstantaneousMaxPower, value); }
        }

        /// <summary>
        /// Throws on read when InstantaneousMaxPower is null, so it is guarded by the Specified
        /// flag below.
        /// </summary>
        [XmlElement(ElementName = "InstantaneousMaxPower")]
        public int InstantaneousMaxPowerForXmlSerializer
        {
            get { return this.InstantaneousMaxPower.Value; }
            set { this.InstantaneousMaxPower = value; }
        }

        [XmlIgnore]
        public bool InstantaneousMaxPowerForXmlSerializerSpecified
        {
            get { return this.InstantaneousMaxPower.HasValue; }
        }

        /// <summary>
        /// Nested alert counts written as an ActiveAlertCount XML element; it has no DataMember, so
        /// JSON goes through ActiveAlertCountForJsonSerializer.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public ActiveAlertCounts? ActiveAlertCount
        {
            get { return this.GetValue<ActiveAlertCounts?>(PropertyType.ActiveAlertCount); }
            set { this.UpdateValue(PropertyType.ActiveAlertCount, value); }
        }

        /// <summary>
        /// True only when alert counts exist and report data; HasData and the JSON getter below
        /// both rely on it.
        /// </summary>
        [XmlIgnore]
        public bool ActiveAlertCountsSpecified
        {
            get { return this.ActiveAlertCount != null && this.ActiveAlertCount.HasData; }
        }

        /// <summary>
        /// Follows XmlSerializer's MemberSpecified naming convention for ActiveAlertCount, so
        /// missing or data-less alert counts produce no XML element.
        /// </summary>
        [XmlIgnore]
        public bool ActiveAlertCountSpecified
        {
            get { return this.ActiveAlertCountsSpecified; }
        }

        /// <summary>
        /// Returns null for missing or data-less alert counts so that EmitDefaultValue false omits
        /// them; the setter stores any value it receives.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ActiveAlertCount", EmitDefaultValue = false)]
        public ActiveAlertCounts? ActiveAlertCountForJsonSerializer
        {
            get
            {
                if (this.ActiveAlertCountsSpecified)
                {
                    return this.ActiveAlertCount;
                }

                return null;
            }
            set
            {
                this.ActiveAlertCount = value;
            }
        }

        /// <summary>
        /// Nullable set point written to JSON directly; 0 is written, only null is omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? TargetSetPoint
        {
            get { return this.GetValue<int?>(PropertyType.TargetSetPoint); }
            set { this.UpdateValue(PropertyType.TargetSetPoint, value); }
        }

        /// <summary>
        /// XML twin of TargetSetPoint, read only while TargetSetPointForXmlSerializerSpecified is
        /// true.
        /// </summary>
        [XmlElement(ElementName = "TargetSetPoint")]
        public int TargetSetPointForXmlSerializer
        {
            get { return this.TargetSetPoint.Value; }
            set { this.TargetSetPoint = value; }
        }

        [XmlIgnore]
        public bool TargetSetPointForXmlSerializerSpecified
        {
            get { return this.TargetSetPoint.HasValue; }
        }

        /// <summary>
        /// Trim held as a string and written as an XML element when HighEndTrimSpecified; null and
        /// empty text are treated alike as absent.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public string? HighEndTrim
        {
            get { return this.GetValue<string?>(PropertyType.HighEndTrim); }
            set { this.UpdateValue(PropertyType.HighEndTrim, value); }
        }

        /// <summary>
        /// For HighEndTrim set to an empty string this is false, so neither XML nor JSON output has
        /// a HighEndTrim member and HasData ignores it.
        /// </summary>
        [XmlIgnore]
        public bool HighEndTrimSpecified
        {
            get { return !string.IsNullOrEmpty(this.HighEndTrim); }
        }

        /// <summary>
        /// Maps an empty trim to null so EmitDefaultValue false drops it; the setter stores
        /// whatever it receives, empty strings included.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HighEndTrim", EmitDefaultValue = false)]
        public string? HighEndTrimForJsonSerializer
        {
            get
            {
                if (this.HighEndTrimSpecified)
                {
                    return this.HighEndTrim;
                }

                return null;
            }
            set
            {
                this.HighEndTrim = value;
            }
        }

        /// <summary>
        /// Same handling as HighEndTrim: a string element in XML, absent when null or empty.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public string? LowEndTrim
        {
            get { return this.GetValue<string?>(PropertyType.LowEndTrim); }
            set { this.UpdateValue(PropertyType.LowEndTrim, value); }
        }

        /// <summary>
        /// False for both null and empty text, which keeps an empty LowEndTrim out of XML, JSON and
        /// HasData.
        /// </summary>
        [XmlIgnore]
        public bool LowEndTrimSpecified
        {
            get { return !string.IsNullOrEmpty(this.LowEndTrim); }
        }

        /// <summary>
        /// JSON form of LowEndTrim, returning null for empty text so the member is omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LowEndTrim", EmitDefaultValue = false)]
        public string? LowEndTrimForJsonSerializer
        {
            get
            {
                if (this.LowEndTrimSpecified)
                {
                    return this.LowEndTrim;
                }

                return null;
            }
            set
            {
                this.LowEndTrim = value;
            }
        }

        /// <summary>
        /// Nullable ballast failure count written to JSON directly; 0 is written, only null is
        /// omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? FailedBallastCount
        {
            get { return this.GetValue<int?>(PropertyType.FailedBallastCount); }
            set { this.UpdateValue(PropertyType.FailedBallastCount, value); }
        }

        /// <summary>
        /// XML twin of FailedBallastCount, read only while
        /// FailedBallastCountForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "FailedBallastCount")]
        public int FailedBallastCountForXmlSerializer
        {
            get { return this.FailedBallastCount.Value; }
            set { this.FailedBallastCount = value; }
        }

        [XmlIgnore]
        public bool FailedBallastCountForXmlSerializerSpecified
        {
            get { return this.FailedBallastCount.HasValue; }
        }

        /// <summary>
        /// Nullable double written to JSON directly; 0.0 is written, and only an unset value is
        /// omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public double? SpaceUtilization
        {
            get { return this.GetValue<double?>(PropertyType.SpaceUtilization); }
            set { this.UpdateValue(PropertyType.SpaceUtilization, value); }
        }

        /// <summary>
        /// Reading Value throws while SpaceUtilization is null, so XmlSerializer reads this only
        /// when its Specified flag is true.
        /// </summary>
        [XmlElement(ElementName = "SpaceUtilization")]
        public double SpaceUtilizationForXmlSerializer
        {
            get { return this.SpaceUtilization.Value; }
            set { this.SpaceUtilization = value; }
        }

        [XmlIgnore]
        public bool SpaceUtilizationForXmlSerializerSpecified
        {
            get { return this.SpaceUtilization.HasValue; }
        }

        /// <summary>
        /// Nullable percentage handled like SpaceUtilization: JSON uses this value, XML uses the
        /// twin below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public double? MeterPowerUsagePercentage
        {
            get { return this.GetValue<double?>(PropertyType.MeterPowerUsagePercentage); }
            set { this.UpdateValue(PropertyType.MeterPowerUsagePercentage, value); }
        }

        /// <summary>
        /// XML twin of MeterPowerUsagePercentage, guarded by
        /// MeterPowerUsagePercentageForXmlSerializerSpecified.
        /// </summary>
        [XmlElement(ElementName = "MeterPowerUsagePercentage")]
        public double MeterPowerUsagePercentageForXmlSerializer
        {
            get { return this.MeterPowerUsagePercentage.Value; }
            set { this.MeterPowerUsagePercentage = value; }
        }

        [XmlIgnore]
        public bool MeterPowerUsagePercentageForXmlSerializerSpecified
        {
            get { return this.MeterPowerUsagePercentage.HasValue; }
        }

        /// <summary>
        /// Written as an XML array whose items are VariableStatus elements; output depends on
        /// VariableStatusesSpecified, and JSON goes through VariableStatusesForJsonSerialization.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "VariableStatus")]
        [StatusProperty(true)]
        public List<VariableStatus>? VariableStatuses
        {
            get { return this.GetValue<List<VariableStatus>?>(PropertyType.VariableStatuses); }
            set { this.UpdateValue(PropertyType.VariableStatuses, value); }
        }

        /// <summary>
        /// An empty list counts as absent: a list with Count 0 is left out of XML and JSON and does
        /// not make HasData true.
        /// </summary>
        [XmlIgnore]
        public bool VariableStatusesSpecified
        {
            get { return this.VariableStatuses != null && this.VariableStatuses.Count > 0; }
        }

        /// <summary>
        /// Returns null for a null or empty list so EmitDefaultValue false drops it from JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "VariableStatuses", EmitDefaultValue = false)]
        public List<VariableStatus>? VariableStatusesForJsonSerialization
        {
            get
            {
                if (this.VariableStatusesSpecified)
                {
                    return this.VariableStatuses;
                }
                return null;
            }
            set
            {
                this.VariableStatuses = value;
            }
        }

        /// <summary>
        /// Typed room status kept out of both formats; it is serialized only through the string
        /// form below.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public GuestPresenceDetectionRoomStatus? GuestPresenceDetectionRoomStatus
        {
            get { return this.GetValue<GuestPresenceDetectionRoomStatus?>(PropertyType.GuestPresenceDetectionRoomStatus); }
            set { this.UpdateValue(PropertyType.GuestPresenceDetectionRoomStatus, value); }
        }

        /// <summary>
        /// Uses the null-conditional operator, which yields null when the status is unset, the same
        /// result the HasValue checks give for the earlier enums; a null string is omitted from
        /// both outputs.
        /// </summary>
        [XmlElement(ElementName = "GuestPresenceDetectionRoomStatus")]
        [DataMember(Name = "GuestPresenceDetectionRoomStatus", EmitDefaultValue = false)]
        public string? GuestPresenceDetectionRoomStatusForSerialization
        {
            get
            {
                return this.GuestPresenceDetectionRoomStatus?.ToIntegrationString();
            }
            set
            {
                // Null or empty text clears the room status rather than being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.GuestPresenceDetectionRoomStatus = null;
                }
                else
                {
                    this.GuestPresenceDetectionRoomStatus = value.ParseIntegrationString<GuestPresenceDetectionRoomStatus>();
                }
            }
        }

        /// <summary>
        /// Typed automation state, serialized only as text by RoomAutomationStateForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public RoomAutomationState? RoomAutomationState
        {
            get { return this.GetValue<RoomAutomationState?>(PropertyType.RoomAutomationState); }
            set { this.UpdateValue(PropertyType.RoomAutomationState, value); }
        }

        /// <summary>
        /// Null when unset, otherwise the integration string; null or empty input clears the state
        /// and other text goes through ParseIntegrationString.
        /// </summary>
        [XmlElement(ElementName = "RoomAutomationState")]
        [DataMember(Name = "RoomAutomationState", EmitDefaultValue = false)]
        public string? RoomAutomationStateForSerialization
        {
            get
            {
                return this.RoomAutomationState?.ToIntegrationString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.RoomAutomationState = null;
                }
                else
                {
                    this.RoomAutomationState = value.ParseIntegrationString<RoomAutomationState>();
                }
            }
        }

        /// <summary>
        /// Typed do-not-disturb mode, kept out of both formats in favour of its text form.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public DoNotDisturbMode? DoNotDisturbMode
        {
            get { return this.GetValue<DoNotDisturbMode?>(PropertyType.DoNotDisturbMode); }
            set { this.UpdateValue(PropertyType.DoNotDisturbMode, value); }
        }

        /// <summary>
        /// Converts DoNotDisturbMode to and from its integration string; an unset mode gives null
        /// and is omitted from XML and JSON.
        /// </summary>
        [XmlElement(ElementName = "DoNotDisturbMode")]
        [DataMember(Name = "DoNotDisturbMode", EmitDefaultValue = false)]
        public string? DoNotDisturbModeForSerialization
        {
            get
            {
                return this.DoNotDisturbMode?.ToIntegrationString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.DoNotDisturbMode = null;
                }
                else
                {
                    this.DoNotDisturbMode = value.ParseIntegrationString<DoNotDisturbMode>();
                }
            }
        }
        #endregion

        #region PropertyValueObjectBase members

        /// <summary>
        /// True when at least one member carries content. Nullable values count as soon as they
        /// have a value, so 0, false and 0.0 all count, while nested objects, trims and the
        /// variable list count only through their Specified checks. For example, a status built
        /// from an area reference with no data and nothing else gives false, and setting
        /// InstantaneousPower to 0 makes it true.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return this.AreaSpecified
                    || this.IsOn.HasValue
                    || this.LevelSpecified
                    || this.CurrentScene.HasValue
                    || this.DaylightingState.HasValue
                    || this.OccupancyStatus.HasValue
                    || this.UnoccupiedLevelSpecified
                    || this.OccupiedLevelSpecified
                    || this.AdditionalOccupancyTimeout.HasValue
                    || this.AfterHoursTimeout.HasValue
                    || this.BlinkWarnTimeout.HasValue
                    || this.OccupancyMode.HasValue
                    || this.NumberOfLampsFailed.HasValue
                    || this.NumberOfDevicesFailed.HasValue
                    || this.HyperionEnableState.HasValue
                    || this.InstantaneousPower.HasValue
                    || this.InstantaneousMaxPower.HasValue
                    || this.ActiveAlertCountsSpecified
                    || this.TargetSetPoint.HasValue
                    || this.HighEndTrimSpecified
                    || this.LowEndTrimSpecified
                    || this.FailedBallastCount.HasValue
                    || this.OccupancyActiveState.HasValue
                    || this.SpaceUtilization.HasValue
                    || this.MeterPowerUsagePercentage.HasValue
                    || this.VariableStatusesSpecified
                    || this.GuestPresenceDetectionRoomStatus.HasValue
                    || this.RoomAutomationState.HasValue
                    || this.DoNotDisturbMode.HasValue;
            }
        }

        /// <summary>
        /// Builds an independent copy through the full constructor: value-typed members and strings
        /// are passed directly, while the area, both occupancy levels, the alert counts and every
        /// VariableStatus are cloned, so changes to the copy's nested objects do not reach this
        /// instance.
        /// </summary>
        public override object Clone()
        {
            // A null list stays null and an empty list becomes a new empty list, so the copy keeps
            // the difference between the two even though both count as absent for HasData.
            List<VariableStatus>? variableStatuses = null;
            if (this.VariableStatuses != null)
            {
                variableStatuses = new List<VariableStatus>();
                // Each item is cloned on its own, so the copy shares neither the list nor its
                // elements.
                this.VariableStatuses.ForEach(variableStatus => variableStatuses.Add((VariableStatus)variableStatus.Clone()));
            }

            // Arguments are passed by name, so their order need not follow the constructor's, but
            // numberofDevicesFailed has to keep the constructor's spelling.
            return new AreaStatus(
                areaHyperReference: this.Area == null ? null : (AreaHyperReference)this.Area.Clone(),
                isOn: this.IsOn,
                level: this.Level,
                currentScene: this.CurrentScene,
                daylightingState: this.DaylightingState,
                occupancyStatus: this.OccupancyStatus,
                unoccupiedLevel: this.UnoccupiedLevel == null ? null : (OccupancyLevel)this.UnoccupiedLevel.Clone(),
                occupiedLevel: this.OccupiedLevel == null ? null : (OccupancyLevel)this.OccupiedLevel.Clone(),
                additionalOccupancyTimeout: this.AdditionalOccupancyTimeout,
                afterHoursTimeout: this.AfterHoursTimeout,
                blinkWarnTimeout: this.BlinkWarnTimeout,
                occupancyMode: this.OccupancyMode,
                numberOfLampsFailed: this.NumberOfLampsFailed,
                numberofDevicesFailed: this.NumberOfDevicesFailed,
                hyperionEnableState: this.HyperionEnableState,
                instantaneousPower: this.InstantaneousPower,
                instantaneousMaxPower: this.InstantaneousMaxPower,
                activeAlertCounts: this.ActiveAlertCount == null ? null : (ActiveAlertCounts)this.ActiveAlertCount.Clone(),
                targetSetPoint: this.TargetSetPoint,
                highEndTrim: this.HighEndTrim,
                lowEndTrim: this.LowEndTrim,
                failedBallastCount: this.FailedBallastCount,
                occupancyActiveState: this.OccupancyActiveState,
                spaceUtilization: this.SpaceUtilization,
                meterPowerUsagePercentage: this.MeterPowerUsagePercentage,
                variableStatuses: variableStatuses,
                guestPresenceDetectionRoomStatus: this.GuestPresenceDetectionRoomStatus,
                roomAutomationState: this.RoomAutomationState,
                doNotDisturbMode: this.DoNotDisturbMode);
        }

        /// <summary>
        /// Returns the 29 PropertyType keys that this class's properties read and write, one per
        /// member and matching the 29 parameters of the full constructor; a new member's key
        /// belongs in this list alongside its property.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // A new array is built on every call, so callers cannot change the list that later
            // calls return.
            return new PropertyType[]
            {
                PropertyType.AreaHyperReference,
                PropertyType.InstantaneousPower,
                PropertyType.InstantaneousMaxPower,
                PropertyType.IsOn,
                PropertyType.Level,
                PropertyType.CurrentScene,
                PropertyType.DaylightingState,
                PropertyType.OccupancyStatus,
                PropertyType.UnoccupiedLevel,
                PropertyType.OccupiedLevel,
                PropertyType.AdditionalOccupancyTimeout,
                PropertyType.AfterHoursTimeout,
                PropertyType.BlinkWarnTimeout,
                PropertyType.OccupancyMode,
                PropertyType.NumberOfLampsFailed,
                PropertyType.NumberOfDevicesFailed,
                PropertyType.HyperionEnableState,
                PropertyType.ActiveAlertCount,
                PropertyType.TargetSetPoint,
                PropertyType.HighEndTrim,
                PropertyType.LowEndTrim,
                PropertyType.FailedBallastCount,
                PropertyType.OccupancyActiveState,
                PropertyType.SpaceUtilization,
                PropertyType.MeterPowerUsagePercentage,
                PropertyType.VariableStatuses,
                PropertyType.GuestPresenceDetectionRoomStatus,
                PropertyType.RoomAutomationState,
                PropertyType.DoNotDisturbMode
            };
        }

        /// <summary>
        /// Gets the property names only that are status properties.
        /// </summary>
        /// <returns>The read-only collection of string property names</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Passes this type and false to the shared base lookup; every typed member above
            // carries StatusProperty(true), while none of the forms meant for serialization do.
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(AreaStatus), false);
        }

        /// <summary>
        /// Gets the property names only that are status properties available for subscription.
        /// </summary>
        /// <returns>The read-only collection of string property names</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            // Same base lookup as GetStatusPropertyNames, differing only in passing true instead
            // of false.
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(AreaStatus), true);
        }

        #endregion
    }
}
