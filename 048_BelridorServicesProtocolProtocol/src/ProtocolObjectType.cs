/*
 * Numbers every kind of object that protocol messages can refer to. The kinds run from the
 * project, domains and areas through controllers, fixtures, zones, sensors, schedules, programming
 * models, floor-plan shapes, templates, users, preferences and alert settings. Each member carries
 * an explicit value, and its place in the list has no bearing on that value: low numbers appear
 * late, blocks are interleaved, and some members sit far above the rest. The number alone
 * identifies a kind. An existing member therefore keeps its value even when it is moved or
 * retired, and a new member needs a value no other member already has.
 */
#nullable disable
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract;

[DataContract]
public enum ProtocolObjectType
{
    /// <summary>
    /// Unknown is 65535 rather than 0, so default(ProtocolObjectType), the value of any unset
    /// field, is Project and not Unknown. Code that needs to say the kind is not known has to
    /// assign Unknown explicitly.
    /// </summary>
    Unknown = 65535,
    /// <summary>
    /// Project through Fixture run 0 to 6 in order, but the sequence soon skips numbers. Some of
    /// those gaps are filled by members declared much later, such as ThirdPartyHVACProperties at 11
    /// and IgnoredWordsDict at 12.
    /// </summary>
    Project = 0,
    Domain = 1,
    Area = 2,
    SwitchLegController = 3,
    ControlStation = 4,
    ControlStationDevice = 5,
    Fixture = 6,
    FixtureAssignment = 7,
    ZoneControlUI = 9,
    SwitchLeg = 10,
    Zone = 15,
    Sensor = 17,
    TimeClock = 19,
    Schedule = 20,
    ReusableRoutine = 22,
    OneTimeRoutine = 23,
    TimeClockEvent = 25,
    OneTimeSchedule = 26,
    ExceptionSchedule = 27,
    DefaultSchedule = 28,
    Enclosure = 29,
    EnclosureDevice = 30,
    ProgrammingModel = 31,
    LinkNode = 32,
    SensorConnection = 33,
    Link = 34,
    TelnetPort = 36,
    DaylightingGroup = 37,
    OccupancyGroup = 38,
    DaylightingRegion = 39,
    GainGroup = 40,
    Scene = 41,
    SceneController = 42,
    Preset = 43,
    PresetAssignment = 44,
    AssignmentCommandParameter = 45,
    Processor = 46,
    OccupancyDependentOccupancyGroup = 48,
    ProcessorSystem = 49,
    DaylightingSetPointDefinition = 50,
    DaylightingCommissioningGroup = 54,
    DaylightingSetPointLevelAssignment = 55,
    Button = 57,
    EngravingPosition = 58,
    EngravingStyle = 59,
    SingleActionProgrammingModel = 60,
    ToggleProgrammingModel = 61,
    DualActionProgrammingModel = 62,
    InfraredSensorConnection = 64,
    DaylightingSensorConnection = 65,
    ContactClosureInputSensorConnection = 66,
    DaylightingTestpoint = 68,
    NightLightMode = 69,
    EmergencyMode = 70,
    TimeclockAssignableObjectAssociation = 71,
    DomainNightLightMode = 72,
    DomainEmergencyMode = 73,
    AdvancedToggleProgrammingModel = 74,
    PartitionWall = 75,
    SingleSceneRaiseLowerProgrammingModel = 76,
    MasterRaiseLowerProgrammingModel = 77,
    FanProgrammingModel = 78,
    ShadeProgrammingModel = 79,
    ApplicationData = 82,
    LocationCountry = 83,
    LocationState = 84,
    LocationCity = 85,
    LocationTimeZone = 86,
    Sequence = 90,
    SequenceStep = 91,
    KeypadController = 92,
    ButtonGroup = 94,  // GroupButtonSet - Shortform Property ButtonGroup (observed in Login response and dozens of other places)
    /// <summary>
    /// Declared after ButtonGroup but numbered one below it, 93 against 94; moving a line in this
    /// list never changes a value.
    /// </summary>
    ButtonGroupTemplate = 93,
    AreaSceneButtonGroupTemplate = 106,
    Led = 107,
    LedController = 108,
    ShapeContainer = 109,
    ShapePoint = 115,
    LineShape = 116,
    /// <summary>
    /// PolygonShape takes 112 while the members around it take 115, 116 and 113, so the shape
    /// values from 112 to 116 appear in no numeric order.
    /// </summary>
    PolygonShape = 112,
    LineShapePolygonShapeAssociation = 113,
    AreaPointShape = 114,

    // Note: Not a Domain Object, but appears (and someone amended an enum!)
    FloorPlanProject = 4096,
    /// <summary>
    /// FloorPlanProject and HierarchyNode take 4096 and 4097, and the members below take values
    /// from 4183 to 4196, all well apart from the main sequence.
    /// </summary>
    HierarchyNode = 4097,

    UserTimeClockAssociation = 4183,
    ReportFunctionInfo = 4185,
    ReportFunctionParameterInfo = 4193,
    ReportTemplate = 4195,
    ReportTemplateParameterValue = 4196,
    /// <summary>
    /// LoadShedding drops back into the main range at 123, right after the high-numbered block.
    /// </summary>
    LoadShedding = 123,

    // Special place-holder for unit testing
    TestDomainObject = 65534,
    IntegrationPort = 111,
    IntegrationPortController = 110,
    PortSubscription = 117,
    TextShape = 118,
    Preference = 119,
    ApplicationPreference = 120,
    GlobalPreference = 121,
    ProjectPreference = 122,
    ProductPreference = 124,
    Season = 125,

    // Special marker 'type' for deleted domain objects (i.e., not a true type)
    DeletedDomainObject = 126,
    /// <summary>
    /// IRControlGroup at 127 follows DeletedDomainObject at 126, so that marker occupies an
    /// ordinary number within the sequence.
    /// </summary>
    IRControlGroup = 127,
    ZoneButtonGroupTemplate = 128,
    ShadeGroupButtonGroupTemplate = 130,

    /// <summary>
    /// TemplateAssignment is 129, filling the slot between the 128 and 130 declared above it.
    /// </summary>
    TemplateAssignment = 129,

    RoutineEventAssociation = 132,
    ShadeGroup = 133,

    GreenGlanceSetting = 134,
    GreenGlanceProjectInfo = 135,
    GreenGlancePage = 136,
    GreenGlanceSavingsComparisonParameter = 137,

    // Service-side only type
    ShortFormPropertyAddressMap = 138,

    // Hyperion
    HyperionInfo = 139,
    HyperionSettings = 140,
    FacingDirection = 141,
    WindowType = 142,
    ProgrammableCCIComponentType = 143,
    DefaultAssignmentCommandParameter = 144,
    IntegrationPortAreaAssociation = 145,
    TelnetPortAreaAssociation = 146,
    SimpleDualActionProgrammingModel = 147,
    DeviceToolbox = 148,
    DeviceBucket = 149,
    FamilyCategoryPlaceholder = 150,
    DaliEmergencySwitchLegController = 151, //Available since 17.1
    DaliEmergencyTestGroup = 152, //Available since 17.1
    RecurringExceptionSchedule = 153,  //Available since 16.0
    RFDaylightingSensorConnection = 154,
    PicoSensorConnection = 155,  // Available since 17.01
    RFOccupancyVacancySensorConnection = 156,
    AppDeviceToolbox = 157,
    RemoteSwitchLegController = 158,
    ChannelSwitchLegController = 159,
    CyanMagentaYellowKeyColorTable = 160,
    CyanMagentaYellowKeyColorTableRow = 161,
    TimeClockMode = 162,
    TimeClockEventModeAssociation = 163,
    LineItem = 164,
    ContactInformation = 165,
    RefDeviceToolbox = 166,
    FaceplateSystemColor = 167,
    LoadTypeValues = 168,
    Variable = 169,
    VariableState = 170,
    SimpleConditionalProgrammingModel = 171,
    ConditionalState = 172,
    RFTemperatureSensorConnection = 173,
    HeatingVentilationAirConditioningZoneControlUI = 174,
    FaceplateSystemGroupColor = 175,
    DeviceSensorAssociation = 176, //Available since 17.3
    TouchscreenDeviceUserInterface = 177,
    TouchscreenAreaUserInterface = 178,
    TouchscreenFunctionGroup = 179,
    TouchscreenKeypadUserInterface = 180,
    TouchscreenZoneUserInterface = 181,
    TouchscreenButtonUserInterface = 182,
    HvacDailySchedule = 184,
    HvacScheduleEvent = 185,
    PowerSupplyOutput = 186,
    PowerSupplyLinkAssociation = 187,
    ModeSequence = 188,
    /// <summary>
    /// The Obsolete attribute makes the compiler warn wherever this member is referenced, while 189
    /// still maps to a name.
    /// </summary>
    [Obsolete("GreenMode is no longer supported. Retained for ordinal compatibility.")]
    GreenModeSequence = 189,
    DefaultArea = 190,
    ShadeSwitchLeg = 192,
    VenetianBlindSwitchLeg = 193,
    ShadeSwitchLegController = 194,
    VenetianBlindSwitchLegController = 195,
    ShadeFixture = 196,
    VenetianBlindFixture = 197,
    ShadeZone = 198,
    VenetianBlindZone = 199,
    PowerInterfaceAssignment = 200,
    TouchscreenLabelUserInterface = 201,
    ThirdPartyDevice = 202,
    IntegrationCommandSet = 203,  // Available since 17.4
    IntegrationCommand = 204,     // Available since 17.4
    LedFixture = 207,
    /// <summary>
    /// UnLinkedObjects is 205 though it is declared after LedFixture at 207.
    /// </summary>
    UnLinkedObjects = 205,
    AvailableOption = 209,
    PhantomHVACZone = 211,
    ConversionStage = 213, //Available since 18.2
    AlgorithmPropertyConversion = 214, //Available since 18.2
    LookupTableConversion = 215, //Available since 18.2
    IntegrationCommandArgument = 216,
    IntegrationCommandPropertyDefinition = 217,
    AreaTemplate = 219,
    TimeClockEventTemplate = 220,
    OccupancyTemplateSettings = 221,
    AfterHourTemplateSettings = 222,
    DaylightingTemplateSettings = 223,
    HyperionTemplateSettings = 224,
    ManualControlTemplateSetting = 225,
    ShadeGroupSensorAssociation = 226,
    EmergencyLightingInterface = 227,   //Available since 18.3
    GreenGlanceWorkHourData = 228,
    HyperionShadowSettings = 229,
    AdvancedConditionalProgrammingModel = 231,
    Trigger = 232,
    ConditionalAction = 233,
    ExecutionAction = 234,
    DelayAction = 235,
    Relationship = 236,
    Condition = 237,
    BaseAction = 238,
    BaseEvaluation = 239,
    /// <summary>
    /// MotorSwitchLegController is 230, below the block from 231 to 239 declared just before it.
    /// </summary>
    MotorSwitchLegController = 230,
    RangeBasedCondition = 241,
    SecuredAccessTemplateSetting = 242,
    AlertSettings = 243,
    AlertConfiguration = 244,
    AreaAlertConfigurationAssociation = 245,
    UserAreaAlertConfigurationAssociation = 246,
    User = 248,
    UserAreaAssociation = 249,
    BelridorFixture = 251,
    EcosystemEmbeddedFixture = 252,
    /// <summary>
    /// TimeClockVerificationSettings is 250 yet sits between members valued 252 and 253.
    /// </summary>
    TimeClockVerificationSettings = 250,
    EmailServerSettings = 253,
    UserAlertConfiguration = 254,
    UserAreaAlertConfiguration = 255,
    /// <summary>
    /// SecurityModeSequence at 105 and ThirdPartyHVACProperties at 11 return to the low range from
    /// among members in the 250s.
    /// </summary>
    SecurityModeSequence = 105,
    ThirdPartyHVACProperties = 11,
    RFShadowSensorConnection = 256,
    RFController = 258,
    RaiseLowerProjectPreference = 257,
    HyperionBrightnessSettings = 259, //Available since 18.5
    UserMacroAssociation = 260, //Available since 19.0
    SliderControlStationDevice = 261,
    SliderZoneControlUI = 262,
    SensorGroup = 263, // Available since 18.6
    IgnoredWordsDict = 12,
    FloorPlan = 13, //Available since 19.1
    FloorPlanImage = 14, //Available since 19.1
    CustomRoleTemplate = 265, //Available since 19.1
    Feature = 266, //Available since 19.1
    CustomRoleTemplateFeatureAssociation = 267, //Available since 19.1
    FixtureGroup = 268,
    SceneTemplate = 269, //Available since 19.0
    TLink = 270,
    TLinkNode = 271,
    PowerSupplyTLink = 272,  // Available since 19.1
    VersionHistory = 273, //Available since 19.3
    SwitchLegGroup = 274,
    SwitchLegGroupSwitchLegAssociation = 275, //Available since 19.2
    SoftSheerZone = 276, //Additonal profile resource version 1.5
    PartitionWallAreaAssociation = 277,
    DateList = 278, //Available since 19.3
    GraphicalItem = 279,
    DeviceTemplate = 280,
    /// <summary>
    /// CloudAccess is 282 and HvacZoneAreaAssociation, declared after it, is 281. HVACZone and
    /// Tombstone, which come a little later, take 218 and 16.
    /// </summary>
    CloudAccess = 282,
    HvacZoneAreaAssociation = 281, // Available since 19.3
    HVACZone = 218, //Available since 19.3
    Tombstone = 16,
    TimeClockEventSchedule = 283,
    TimeClockEventScheduleByDay = 284,
    TimeClockEventScheduleByDate = 285,
    GraphicalLinkColorAssociation = 286,
    SensorMode = 287,
    SensorModeManager = 288,
    GraphicalFloorPlan = 289,
    DMXControlStationDevice = 290,//Available since 20.0
    DMXChannelZoneControlUI = 291,//Available since 20.0
    GraphicalLine = 293,
    GraphicalNote = 294,
    LineAnnotationTemplate = 295, //Available since 20.1
    NoteAnnotationTemplate = 296, //Available since 20.1
    LicenseKey = 299, //Available since 20.2
    LedClassicFixture = 300,
    Speaker = 301, //Availble since 21.1
    SensorSensorConnectionAssociation = 302, //Availble since 21.1
    SpaceType = 303, //Availble since 21.1
    SpaceTypeAreaAssociation = 304, //Availble since 21.1,
    QSTemperatureSensorConnection = 305, //Availble since 21.2
    OccupancyVacancySensorConnection = 306, //Availble since 21.2
    HumiditySensorConnection = 307, //Availble since 21.2
    HumiditySensor = 308, //Availble since 21.2
    UserPreference = 309,
    /// <summary>
    /// UserPreference and UserPreferenceAssociation end the list at 309 and 310, the highest values
    /// below the 4096 block.
    /// </summary>
    UserPreferenceAssociation = 310,
}
