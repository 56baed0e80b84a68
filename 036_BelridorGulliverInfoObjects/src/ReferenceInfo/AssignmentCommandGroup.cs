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
        RGBVariables = 54,
        EqHvac = 164,
        EqBinaryOutput = 165,
        EqAudioVideo = 166,
        ShadelineRecallPositionOpen = 178,
        ShadelineRecalllPositionClose = 179,
        ShadelineRecallPositionPreset1 = 180,
        ShadelineRecallPositionPreset2 = 181,
        // named by 033, written here; numbers not in the first commit
        AssignablesSceneLevel = 200,
        DeviceIcon = 206,
        DimmedZone = 207,
        OccupiedLevelButton = 228,
        OccupiedScheduleState = 229,
        UnoccupiedLevelButton = 235,
        UnoccupiedScheduleState = 236,
        // members named by 047, written here; numbers not in the first commit: the free numbers below 256 first, then 256 on
        // (so the enum is ushort; the preset assignment's byte column keeps only the members below 256)
        Raise = 268,
    }
}
