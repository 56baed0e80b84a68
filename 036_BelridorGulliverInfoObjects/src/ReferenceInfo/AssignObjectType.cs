using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Assignable object type
    /// </summary>
    public enum AssignObjectType
    {
        /// <summary>
        /// Quantum Area
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AreaText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig })]
        Area = 1,

        /// <summary>
        /// Zone
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ZoneText)]
        Zone = 2,

        /// <summary>
        /// Keypad
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.WallText)]
        Wall = 3,

        /// <summary>
        /// Shade Group
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MotorGroupText)]
        ShadeGroup = 4,

        /// <summary>
        /// 3 Wire Motor
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ZoneType3WireMotorText)]
        Motor3Wire = 5,

        /// <summary>
        /// Pulsed output
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.PulsedOutputZoneText)]
        PulsedOutputZone = 6,

        /// <summary>
        /// Maintained output
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MaintainedOutputZoneText)]
        MaintainedOutputZone = 7,

        /// <summary>
        /// QuickShift GrafikEye
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.QSGrafikEyeReferenceText)]
        QSGrafikEye = 8,

        /// <summary>
        /// Occupancy Group
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OccupancyGroupFunctionText),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig, ProductType.QuatumAdvanced, ProductType.CasetaBasicConfig })]
        OccupancyGroups = 9,

        /// <summary>
        /// Time Clock
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TimeClockText)]
        TimeClocks = 10,

        /// <summary>
        /// Hyperion
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionText)]
        Hyperion = 11,

        /// <summary>
        /// Automatic sequence
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AssignmentAutomaticSequence)]
        AutomaticSequence = 12,

        /// <summary>
        /// Manual sequence
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AssignmentManualSequence)]
        ManualSequence = 13,

        /// <summary>
        /// Locked State
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LockedState)]
        LockedState = 14,

        /// <summary>
        /// Direct Variable
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdServices.AssignVariableToEntityUnknownText)]
        Unknown = 15,

        /// <summary>
        /// Daylighting TSP
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LabelDaylightingTSPObjects)]
        DaylightingTSP = 16,

        /// <summary>
        /// Occupied Level         
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OccupiedLevel)]
        OccupiedLevel = 17,

        /// <summary>
        /// Unoccupied Level
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.UnoccupiedLevel)]
        UnoccupiedLevel = 18,

        /// <summary>
        /// Hyperion Mode
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionMode)]
        HyperionMode = 19,

        /// <summary>
        /// Variable
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SourceProcessorVariableSeetouch)]
        Variable = 20,

        /// <summary>
        /// A sequence of a processor
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ReferenceSequencesLabel)]
        Sequences = 21,

        /// <summary>
        /// Contact Closures Zones
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LabelContactClosuresZones)]
        ContactClosuresZones = 22,

        /// <summary>
        /// DMX3 channel Lighting
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.DMX3ChannelLighting)]
        DMX3ChannelLighting = 23,

        /// <summary>
        /// DMX1 channel Integration
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.DMX1ChannelIntegration)]
        DMX1ChannelIntegration = 24,

        /// <summary>
        /// Fan Speed
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.FanSpeed)]
        FanSpeed = 25,

        /// <summary>
        /// HVAC
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HVACObjectCaption)]
        HVAC = 26,

        /// <summary>
        /// Load Shed
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LoadShedDisplayName),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3LEP })]
        LoadShed = 27,

        /// <summary>
        /// Vacation State
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.CondConfigurationVacationState)]
        VacationMode = 28,

        /// <summary>
        /// Control ThirdParty Devices
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ControlThirdPartyDevices)]
        ControlThirdPartyDevices,

        /// <summary>
        /// Devices
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.DevicesText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig })]
        Devices,

        /// <summary>
        /// Security Mode
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SecurityModeText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced })]
        SecurityMode,

        /// <summary>
        /// Shared Scene
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SharedScene),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.CasetaBasicConfig })]
        SharedScene,

        /// <summary>
        /// Hyperion Settings
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionSettingsText)]
        HyperionSettings,

        /// <summary>
        /// Receptacle
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ReceptacleZoneShortDescription)]
        Receptacle,

        /// <summary>
        /// Temperature Sensors
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TemperatureSensors)]
        TemperatureSensors = 35, // Followed the LSI Order from InfoObject Assignment Command Group Assignment Types

        /// <summary>
        /// Natural Light Optimizer
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.NaturalLightOptimizer),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.CasetaBasicConfig })]
        NaturalLightOptimizer,

        /// <summary>
        /// Rentable Space Room Properties
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.RentableSpaceProperties),
        FeatureFlagType(FeatureFlagType.IsRentableSpaceRequired),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3BasicConfig })]
        RentableSpaceRoomProperties,
        // members named by 007, written here; numbers not in the first commit
        SwitchLegGroup = 38,
        PresetAssignableObject = 39,
        Sequence = 40,
        SceneController = 41,
        Scene = 42,
        ChromaZoneControl = 43,
        VacationControl = 44,
        CombinedSequence = 45,
        // named by 033, written here; numbers not in the first commit
        AlertControlZone = 46,
        AlternateZone = 47,
        ApplyPreset = 48,
        AreaContactClosure = 49,
        AreaFootprint = 50,
        AreaObject = 51,
        AssignablesForOccupancyGroup = 52,
        CCOZone = 53,
        Cco = 54,
        CentralizedDaliLine = 55,
        Choreograph = 56,
        ColorTuningZone = 57,
        CommercialShadeZone = 58,
        ComponentPanelGroup = 59,
        ContactClosureInput = 60,
        ContactClosureZone = 61,
        ControlDeviceObject = 62,
        ControlMode = 63,
        DMXControlZone = 64,
        DetailedHVAC = 65,
        DeviceLocation = 66,
        DeviceSensorAssociationObject = 67,
        DeviceSet = 68,
        Dimmer = 69,
        DimmingDaylightingArea = 70,
        DimmingDaylightingAreaObject = 71,
        DmxIntegrationZone = 72,
        DmxZoneObject = 73,
        EcoSystemDevice = 74,
        EwebThirdPartyDevice = 75,
        FadePreset = 76,
        FanControlZone = 77,
        FanLoad = 78,
        FanLoadZone = 79,
        FanLoadZoneObject = 80,
        FlyerControlZone = 81,
        GenericAssignableObject = 82,
        GenericPowerTypeZone = 83,
        GotoLevel = 84,
        GreenMode = 85,
        HVACGroup = 86,
        HVACZone = 87,
        HvacBacNetZone = 88,
        HvacZone = 89,
        HvacZoneObject = 90,
        HyperionState = 91,
        InstanceArea = 92,
        IsolatedGroup = 93,
        KeySwitchZoneObject = 94,
        LeafArea = 95,
        Load = 96,
        LoadControllerSmartZone = 97,
        LoadisolationgroupundertheLoadDay_NightProfile = 98,
        MediaWall = 99,
        Motor = 100,
        MotorLoad = 101,
        MotorLoadZone = 102,
        MotorLoadZoneObject = 103,
        NLOAreaObject = 104,
        NLOAreas = 105,
        None = 106,
        Occupancy = 107,
        OccupancyGroupObject = 108,
        OccupancySchedule = 109,
        OutputAndZoneGroup = 110,
        OutputSwitchedShadeBasedQuantumLightingLoad = 111,
        PartitionWall = 112,
        PartitionWallObject = 113,
        Preset = 114,
        ReceptacleZone = 115,
        ReceptacleZoneObject = 116,
        RelayControlZone = 117,
        RelayZoneObject = 118,
        RoomTheater = 119,
        SensorAssociation = 120,
        Shade = 121,
        ShadeGroupObject = 122,
        ShadeGroupWithADV = 123,
        SingleZone = 124,
        SourceUnitGroup = 125,
        SubPhases = 126,
        SwitchLeg = 127,
        SwitchZoneObject = 128,
        TargetSetPoint = 129,
        ThirdPartyControl = 130,
        ThirdPartyIPControlDeviceObject = 131,
        ThirdPartySensorDevice = 132,
        VolumeGroup = 133,
        WPS = 134,
        ZoneModeOverride = 135,
        ZoneNumber = 136,
        ZoneObject = 137,
        Zonemap = 138,
        // members named by 047, written here; numbers not in the first commit
        ACTransferSwitch = 139,
        ActiveControlDevicesCollection = 140,
        ActiveFanLoadZonesCollection = 141,
        ActiveHvacLoadZonesCollection = 142,
        ActiveLightingZonesCollection = 143,
        ActiveMotorLoadZonesCollection = 144,
        ActiveReceptacleZonesCollection = 145,
        ActiveShadeGroupsCollection = 146,
        ActiveShadeLoadZonesCollection = 147,
        ActiveSpaceDivisionZonesCollection = 148,
        AllOrSwitchedLoads = 149,
        AntennaDevice = 150,
        AreaByHyperion = 151,
        AreaEventMonitoring = 152,
        AreaTuning = 153,
        Areas = 154,
        AssignableControlThirdParty = 155,
        AssociatedZone = 156,
        AudioZone = 157,
        BallastOrSwitch = 158,
        Bird = 159,
        Blind = 160,
        BlindGroup = 161,
        Blinds = 162,
        Button = 163,
        CCOHVAC = 164,
        Cct = 165,
        ChromaLightingZone = 166,
        CircadianRhythmGroupSceneOverride = 167,
        Clerestory = 168,
        ClockTimer = 169,
        CloudIntegrationResponse = 170,
        CloudIntegrationTechnologyResource = 171,
        CloudIntegrationTechnologyResourceResponse = 172,
        ColorControl = 173,
        ColorLevelAssignment = 174,
        ColorTuningPowerRating = 175,
        ConditionalZone = 176,
        ContactClosureResponseZone = 177,
        ContactClosures = 178,
        ControlDevice = 179,
        ControlStation = 180,
        ControlStationButtonGroup = 181,
        ControlStationState = 182,
        CreateTemperatureOffset = 183,
        CustomVariabilityTimer = 184,
        DaybreakScene = 185,
        DaylightSensorDevice = 186,
        DefinePreset = 187,
        Device = 188,
        DeviceGroup = 189,
        DimDayAreas = 190,
        DimmedOccupancySensors = 191,
        DimmedTvLightingMode = 192,
        DockDetectType = 193,
        DoorBell = 194,
        Drapery = 195,
        DryContact = 196,
        EmergencyOverride = 197,
        ExecutePreset = 198,
        ExtrinsicActionButton = 199,
        ExtrinsicCriticalVariable = 200,
        ExtrinsicLedStateTable = 201,
        Fan = 202,
        FanLoadControl = 203,
        FanLoadZones = 204,
        FanOrMotorOrMechanical = 205,
        Figura = 206,
        FixedTimerAssignment = 207,
        ForwardReverseLight = 208,
        GROUP = 209,
        GangedLoad = 210,
        GraphicEquaiserStation = 211,
        GreenOffset = 212,
        Group = 213,
        HVACKEYPAD = 214,
        HVACSENSOR = 215,
        HVACZones = 216,
        HYPLevelAssignment = 217,
        HallwayAssignments = 218,
        HelpButton = 219,
        HvacSensorAssociation = 221,
        HyperionLightingGroup = 222,
        HyperionStates = 223,
        Hysteresis = 224,
        IRReceivers = 225,
        Integration = 226,
        IntegrationSystem = 227,
        Keypad = 228,
        KeypadButton = 229,
        KeypadLED = 230,
        Keypads = 231,
        LQShade = 232,
        LedLogicCct = 233,
        LevelAssignment = 234,
        LevoitRelayLoad = 235,
        LevoitScene = 236,
        LightSensorCurve = 237,
        Lighting = 238,
        LightingAreas = 239,
        LightingDevice = 240,
        LightingZone = 241,
        LightingZoneState = 242,
        LightingZonesCollection = 243,
        Linvatio = 244,
        LoadShedProfile = 245,
        LockUnlock = 246,
        MV_TYPE_PRESET_VOLATILE_STATE = 247,
        MaximaLoad = 248,
        MechanicalLoad = 249,
        MotorDirectionState = 250,
        MotorLoadZones = 251,
        MotorZoneObject = 252,
        NaturalLightOptimization = 253,
        NaturalLightOptimizerDevice = 254,
        NaturalShow = 255,
        NaturalShowClass = 256,
        NaturalShowOverride = 257,
        NightLightOn = 258,
        OblaniaLoad = 259,
        OccGroup = 260,
        OccupancyGroup = 261,
        OccupancyGroup_ControlStation = 262,
        OtherControlPointType = 263,
        PROGRAMMEDMODEL = 264,
        PROGRAMMEDMODELDEFINITION = 265,
        Pedals = 266,
        PhantomButton = 267,
        PoolControlAssignment = 268,
        PowProg = 269,
        PowSavGroup = 270,
        PowSavLedLogic = 271,
        PresetAssignments = 272,
        PresetEditZoneScene = 273,
        PresetModelView = 274,
        Protocol = 275,
        QSDevices = 276,
        QSIODevice = 277,
        QWKButton = 278,
        QuantumToggleGroup = 279,
        QwikComponent = 280,
        RecallTimeProfiles = 281,
        ReceptacleCommand = 282,
        ReferencedArea = 283,
        RemoteSystem = 284,
        RentableRoomPropertiesCommand = 285,
        RentableSpace = 286,
        RentableSpaces = 287,
        RentableUnitGroup = 288,
        Retail = 289,
        RoomFrame = 290,
        RoomSystemAudio = 291,
        RoomSystemVideo = 292,
        ScheduleGroup = 293,
        SecurityInput = 294,
        SecurityModeCommand = 295,
        SecuritySequence = 296,
        Sena = 297,
        SensorDevice = 298,
        SensorObject = 299,
        Sensors = 300,
        SequenceActivateCommand = 301,
        SequenceTasks = 302,
        SequenceVariable = 303,
        ShadeBlindZones = 304,
        ShadeGroupZone = 305,
        ShadesAndBlinds = 306,
        ShadingDesignationModelView = 307,
        ShareSequence = 308,
        SharedPreset = 309,
        SharedPresets = 310,
        SingleSceneDownLightToggle = 311,
        SingleSceneUpLightToggle = 312,
        SmartKeypad = 313,
        SoundProfile = 314,
        SpectrumTuningPowerRating = 315,
        Station = 316,
        Sunban = 317,
        SwitcedOrPhantom = 318,
        Switch = 319,
        Switched = 320,
        ThirdPartyDevice = 321,
        ThirdPartyDevices = 322,
        ThirdPartyKeypadDevice = 323,
        TimeClock = 324,
        TimeClockEvent = 325,
        TimeClockSchedule = 326,
        TimeOfDayVariable = 327,
        UtilityDevice = 328,
        Variables = 329,
        Virtual = 330,
        WholeHouse = 331,
        WholeHouseControls = 332,
        WirelessDimmingDevice = 333,
        WirelessPico = 334,
        WirelessShade = 335,
        ZoneLayer = 336,
        ZoneState = 337,
        // members named by 047, written here; numbers not in the first commit
        Alert = 338,
        ClimateZone = 339,
        ControlSource = 340,
        ControlStationDevice = 341,
        OccupancyAndDaylightingZone = 342,
        SpaceController = 343,
        SwitchedZone = 344,
        VoltageController = 345
    }
}
