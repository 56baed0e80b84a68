using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Command Group
    /// </summary>
    public enum AssignmentCommandGroup : ushort
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Dimmed Level
        /// </summary>
        DimmedLevel = 1,

        /// <summary>
        /// Switched Level
        /// </summary>
        SwitchedLevel = 2,

        /// <summary>
        /// Area Scene
        /// </summary>
        AreaScene = 3,

        /// <summary>
        /// QED Group
        /// </summary>
        QedGroup = 4,

        /// <summary>
        /// Motor Limit
        /// </summary>
        MotorLimit = 5,

        /// <summary>
        /// Fan Speed
        /// </summary>
        FanSpeed = 6,

        /// <summary>
        /// Contact Closure Maintained Level
        /// </summary>
        ContactClosureMaintainedLevel = 7,

        /// <summary>
        /// Contact Closure Pulsed Level
        /// </summary>
        ContactClosurePulsedLevel = 8,

        /// <summary>
        /// Wall State
        /// </summary>
        WallState = 9,

        /// <summary>
        /// Timeclock State
        /// </summary>
        TimeClockState = 10,

        /// <summary>
        /// Shade Group Preset
        /// </summary>
        ShadeGroupPreset = 11,

        /// <summary>
        /// QS Shade Level
        /// </summary>
        QSShadeLevel = 12,
        
        /// <summary>
        /// Occupancy State
        /// </summary>
        OccupancyState = 14,

        /// <summary>
        /// Hyperion State
        /// </summary>
        HyperionState = 15,

        /// <summary>
        /// Automatic Sequence
        /// </summary>
        AutomaticSequence,

        /// <summary>
        /// Manual Sequence
        /// </summary>
        ManualSequence,

        /// <summary>
        /// QS Grafik Eye Lock State
        /// </summary>
        QSGrafikEyeLockState = 19,

        /// <summary>
        /// Key Pad Lock State
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.KeypadLock)]
        KeyPadLockState = 20,

        /// <summary>
        /// ContactClosureInterfaceLockState
        /// </summary>
        ContactClosureInterfaceLockState = 21,

        /// <summary>
        /// DaylightingTSP
        /// </summary>
        DaylightingTSP = 22,

        /// <summary>
        /// OccupiedLevel
        /// </summary>
        OccupiedLevel = 23,

        /// <summary>
        /// UnoccupiedLevel
        /// </summary>
        UnoccupiedLevel = 24,

        /// <summary>
        /// TimeClock Mode
        /// </summary>
        TimeClockMode = 25,

        /// <summary>
        /// Hyperion Mode
        /// </summary>
        HyperionMode = 26,

        /// <summary>
        /// Assign Variables
        /// </summary>
        Variable = 27,

        /// <summary>
        /// Dali Emergency Test Group
        /// </summary>
        DaliEmergencyTestGroup = 28,

        /// <summary>
        /// DMX 3 Channel Lighting Group
        /// </summary>
        DMX3ChannelLighting = 29,

        /// <summary>
        /// DMX 1 Channel Integration Group
        /// </summary>
        DMX1ChannelIntegration = 30,

        /// <summary>
        /// HVAC Data
        /// </summary>
        HVACData = 31,

        /// <summary>
        /// Fan Exhaust
        /// </summary>
        FanExhaust = 32,

        /// <summary>
        /// Venetian Blind
        /// </summary>
        VenetianBlind = 33,

        /// <summary>
        /// Green Trim Group
        /// </summary>
        GreenTrimGroup = 34,

        /// <summary>
        /// Venetian Shade Group Preset
        /// </summary>
        VenetianShadeGroupPreset = 35,

        /// <summary>
        /// Control Third Party
        /// </summary>
        ControlThirdParty = 36,

        /// <summary>
        /// Area Lock State
        /// </summary>
        AreaLockState = 37,

        /// <summary>
        /// Receptacle Switch
        /// </summary>
        ReceptacleSwitch = 38,

        /// <summary>
        /// Backlight Intensity
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.BacklightIntensity)]
        BacklightIntensity = 39,

        /// <summary>
        /// Status Intensity
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.StatusIntensity)]
        StatusIntensity = 40,

        /// <summary>
        /// Doors
        /// </summary>
        Door = 41,

        /// <summary>
        /// Temperature Sensors
        /// </summary>
        TemperatureSensors = 42,

        /// <summary>
        /// Load State
        /// </summary>
        LoadState = 44,

        /// <summary>
        /// CCT fixtures can only accept color temperature adjustments
        /// </summary>
        CCTOnly = 45,

        /// <summary>
        /// Assign Natural Light Optimizer
        /// </summary>
        NaturalLightOptimizer = 46,

        /// <summary>
        /// Assign Rentable Space properties
        /// </summary>
        UpdateRentableSpaceProperties = 47,
        // members named by 007, written here; numbers not in the first commit
        HvacReadOnly = 48,
        HvacZone = 49,
        RecallScene = 50,
        ShadeGrade = 51,
        FadeBlind = 52,
        Dimming = 53,
        RGBVariables = 54,
        TintTuning = 55,
        PrimaryColorTuning = 56,
        VibrancyTuning = 57,
        CCT = 58,
        AnalogControl = 59,
        CommandFanSpeed = 60,
        CommandTintHigh = 61,
        DAYLIGHTING = 62,
        Occupancy = 63,
        Vacancy = 64,
        Dim = 65,
        HvacZoneSetPoints = 66,
        HVAC = 67,
        None = 68,
        PresetSelect = 69,
        SceneControl = 70,
        DaylightMode = 71,
        LightMode = 72,
        ShadeGroupControl = 73,
        OccupancyOverride = 74,
        OneWayRemote = 75,
        SceneControlSlider = 76,
        RampDimming = 77,
        ChangePreset = 78,
        QuantumMultizoneLevel = 79,
        Travel = 80,
        TimeClock = 81,
        Pivot = 82,
        TimeClockTarget = 83,
        PhotoSensorPhotocontroller = 84,
        TwoWayRemote = 85,
        ShadeLevelOff = 86,
        ShadeControlOff = 87,
        RoomTarget = 88,
        MultipleZoneLevel = 89,
        TeachPreset = 90,
        WhiteTunablePreset = 91,
        Savings = 92,
        MultipleChromaZoneLevel = 93,
        DefaultChroma = 94,
        ProgramChroma = 95,
        QsMultizoneLevel = 96,
        ShadeControl = 97,
        WhiteTunableGroup = 98,
        WhiteTunableRelative = 99,
        BrightnessChroma = 100,
        ColorTuningChroma = 101,
        Announcement = 102,
        HomeAudio = 103,
        Ethernet = 104,
        Zigbee = 105,
        Preset = 106,
        GreenMode = 107,
        PhotoSensorDaylightTarget = 108,
        SetLevel = 109,
        OccupancyOverrideScene = 110,
        PhantomButton = 111,
        NwkReceptacle = 112,
        HiddenKeypad = 113,
        NoneControlCommand = 114,
        ScenePushTonePairControlCommand = 115,
        SceneTriggerControlCommand = 116,
        SceneFiveButtonPushTonePairControlCommand = 117,
        EMDP = 118,
        SeetouchKeypad = 119,
        GenericSwitchButton = 120,
        HomeKitScene = 121,
        GreenModeButton = 122,
        LevelSceneElementCommand = 123,
        WhisperDimControl = 124,
        SceneSelectPresetWithTemperatureControl = 125,
        SceneParticipatorySceneCommand = 126,
        ShadeSingleControlCommand = 127,
        ShadeGroupPresetSelect = 128,
        SceneSixButtonPushTonePairControlCommand = 129,
        TubularMotorWithTilt = 130,
        ExtendedFade = 131,
        S3LHybridButton = 132,
        S3LHexButton = 133,
        MaestroAdvancedSeetouch = 134,
        ExtendedShadeStatusControl = 135,
        SceneTriggerButton = 136,
        VenetianBlindControl = 137,
        ScenePresetSelectionControlCommand = 138,
        SceneSelectPresetWithoutFadeSceneCommand = 139,
        RfCommandPresetSelect = 140,
        ScenePulseControlCommand = 141,
        SpinalTapPico = 142,
        SpinalTap = 143,
        SpinalTapWallStation = 144,
        MultiRoomGroupControl = 145,
        GemSetControl = 146,
        PhantomSceneControl = 147,
        ShadeGroupSceneSelect = 148,
        MedialJoinController = 149,
        MedialJoinModuleControl = 150,
        MediaTile = 151,
        VirtualKeypad = 152,
        MotorizedDrape = 153,
        LoadControlButton = 154,
        SwitchLegDaliEmergencyTestingSystem = 155,
        ButtonGroup = 156,
        Button = 157,
        ShowerFaucetShortPress = 158,
        Fan = 159,
        Shade = 160,
        AcoustsenseCommands = 161,
        IRLEDBlinkDurationToH = 162,
        QST = 163,
        EqHvac = 164,
        EqBinaryOutput = 165,
        EqAudioVideo = 166,
        OnOffGroup = 167,
        ColorTuning = 168,
        ColorTuningWhite = 169,
        Color = 170,
        ColorWhite = 171,
        Sequence = 172,
        Macro = 173,
        OccupancyAssessment = 174,
        OccupancyActionGroup = 175,
        WindowAutomationControllerLightSensorMode = 176,
        WindowAutomationControllerTemperatureSensorMode = 177,
        ShadelineRecallPositionOpen = 178,
        ShadelineRecalllPositionClose = 179,
        ShadelineRecallPositionPreset1 = 180,
        ShadelineRecallPositionPreset2 = 181,
        DIAManualAdjustScenesOrPanelScenesOrButtonEmulation = 182,
        HomeTheaterScenesOrPanelScenes = 183,
        ThirdPartyDevice = 184,
        GrafikEyeSceneRecall = 185,
        Condition = 186,
        SetChromaState = 187,
        ChromaPush = 188,
        SetControlShortcut = 189,
        AssignControlType = 190,
        AssignControlTypeSentOnSW = 191,
        ProtocolEventMessage = 192,
        PanelLockout = 193,
        RoomMessages = 194,
        EcoSystemMessages = 195,
        LowerDelay = 196,
        SleepTime = 197,
        MusicDelivery = 198,
        // named by 033, written here; numbers not in the first commit
        AssignablesRoomLevel = 199,
        AssignablesSceneLevel = 200,
        COLOR_LEVEL = 201,
        COLOR_ONLY_COMMANDS = 202,
        ColorTemperature = 203,
        ColorTuningANSI = 204,
        ColorTuningZone = 205,
        DeviceIcon = 206,
        DimmedZone = 207,
        ECO_OFFSET = 208,
        Generic = 209,
        GoToSceneForAreaScene = 210,
        HVAC_LEVEL = 211,
        HvacControl = 212,
        IncrementalChange = 213,
        KeyGroupRaiseLower = 214,
        KeyGroupRaiseLowerProdoropro = 215,
        KeypadWallControlLED = 216,
        LEVEL = 217,
        LOAD_LEVEL = 218,
        Mode = 219,
        Motor = 220,
        NotSet = 221,
        OccupancyGroupAssignablesNotOccupied = 222,
        OccupancyGroupAssignablesOccupied = 223,
        OccupancyGroupZoneTuningOccupiedOption = 224,
        OccupancyGroupZoneTuningUnOccupiedOption = 225,
        OccupancySceneLevel = 226,
        OccupancyTimeout = 227,
        OccupiedLevelButton = 228,
        OccupiedScheduleState = 229,
        PresetAudio = 230,
        SHADE_COMMAND = 231,
        Sensor = 232,
        TRIM = 233,
        ThermostatSetPointDetail = 234,
        UnoccupiedLevelButton = 235,
        UnoccupiedScheduleState = 236,
        VENETIANBLIND_LEVEL = 237,
        WallControlDynamicKeypadLED = 238,
        ZoneAudio = 239,
        // members named by 047, written here; numbers not in the first commit: the free numbers below 256 first, then 256 on
        // (so the enum is ushort; the preset assignment's byte column keeps only the members below 256)
        Hyperion = 13,
        EnableBacklightIntensity = 18,
        EnableStatusIntensity = 43,
        DimmedScene = 240,
        UnknownOrNotSet = 241,
        ActiveScene = 242,
        ControlStationState = 243,
        InactiveScene = 244,
        NaturalLightOptimizerGroup = 245,
        NightlightTimeout = 246,
        OccupancyOccupied = 247,
        OccupancyUnoccupied = 248,
        OccupancyVacant = 249,
        OccupantSensingLevelGroup = 250,
        SwitchedOutput = 251,
        UnoccupantSensingLevelGroup = 252,
        ColorScene = 253,
        CreateTemperatureOffset = 254,
        FadeAndDelay = 255,
        Default = 256,
        LightingAreas = 257,
        LoadLevelPresetAssignment = 258,
        LoadShed = 259,
        MotorDirectionPresetAssignment = 260,
        MotorLevelOPT = 261,
        NaturalShow = 262,
        OccupancyVacancyAssignment = 263,
        OccupiedUnoccupiedLighting = 264,
        OccupiedUnoccupiedLightingZone = 265,
        OccupyPresetAssignment = 266,
        PARTITIONWALL = 267,
        Raise = 268,
        StatusIntensityPresetAssignment = 269,
        SwitchedZoneIntensity = 270,
        TurnOnTurnOffToggle = 271,
        UnoccupyPresetAssignment = 272,
        UpdateThermostatModes = 273,
        WhiteTuningScene = 274,
        ZoneSwitchedOutput = 275,
        // 16 and 17 are AutomaticSequence and ManualSequence (numbered by their place in the first commit)
        All = 276,
        AssignableObject = 277,
    }
}
