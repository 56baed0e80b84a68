using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region LightingControlType Enumeration Definition

    /// <summary>
    /// An enumeration of the Lighting Control Types.
    /// </summary>
    public enum LightingControlType
    {

        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation(893)]
        Unknown = 0,

        /// <summary>
        /// Individual Control
        /// </summary>
        [I18NInformation(10609)]
        IndividualControl = 0x01,

        /// <summary>
        /// Room Scene
        /// </summary>
        [I18NInformation(10610)]
        RoomScene = 0x02,
        
        /// <summary>
        /// Path Of Light
        /// </summary>
        [I18NInformation(10611)]
        PathOfLight = 0x03,
        
        /// <summary>
        /// Whole House Scene
        /// </summary>
        [I18NInformation(10612)]
        WholeHomeScene = 0x04,

        /// <summary>
        /// Monitoring
        /// </summary>
        [I18NInformation(10613)]
        Monitoring = 0x05,

        /// <summary>
        /// Lower Last Button Pressed
        /// </summary>
        [I18NInformation(10724)]
        LowerLastButtonPressed = 0x06,

        /// <summary>
        /// Lower Progammed Devices
        /// </summary>
        [I18NInformation(10725)]
        LowerProgrammedDevices = 0x07,

        /// <summary>
        /// Raise Last Button Pressed
        /// </summary>
        [I18NInformation(10726)]
        RaiseLastButtonPressed = 0x08,

        /// <summary>
        /// Raise Progammed Devices
        /// </summary>
        [I18NInformation(10727)]
        RaiseProgrammedDevices = 0x09,
        
        /// <summary>
        /// Timeclock
        /// </summary>
        [I18NInformation(12146)]
        TimeClock = 0x0A,

        /// <summary>
        /// Green Button "Load Control".
        /// </summary>
        [I18NInformation(14052)]
        GreenButton = 0x0B,
        
        /// <summary>
        /// Advanced Toggle
        /// </summary>
        [I18NInformation(14059)]
        AdvancedToggle = 0x0C,

        /// <summary>
        /// Pulsed contact closure input
        /// </summary>
        [I18NInformation(14537)]
        PulsedContactClosureInput = 0x0D,

        /// <summary>
        /// Maintained contact closure input
        /// </summary>
        [I18NInformation(14538)]
        MaintainedContactClosureInput = 0x0E,

        /// <summary>
        /// Security contact closure input
        /// </summary>
        [I18NInformation(14539)]
        SecurityContactClosureInput = 0x0F,

        /// <summary>
        /// Lower Last Button Double Tapped.
        /// </summary>
        [I18NInformation(14561)]
        LowerLastButtonDoubleTapped = 0x10,

        /// <summary>
        /// Raise Last Button Double Tapped.
        /// </summary>
        [I18NInformation(14562)]
        RaiseLastButtonDoubleTapped = 0x11,

        /// <summary>
        /// Shade Button.
        /// </summary>
        [I18NInformation(15099)]
        ShadeButton = 0x12,

        /// <summary>
        /// Shared Scene Single Action
        /// </summary>
        [I18NInformation(16931)]
        SharedSceneSingleAction = 0x13,

        /// <summary>
        /// Shared Scene Toggle Action
        /// </summary>
        [I18NInformation(17213)]
        SharedSceneToggleAction = 0x14,

        /// <summary>
        /// Green Mode "Energy Control"(note order followed in db)
        /// </summary>
        [System.Obsolete("GreenMode is no longer supported. Retained for ordinal compatibility.")]
        [I18NInformation(14052)]
        TimeclockEventGreenButton = 0x15,

        /// <summary>
        /// Contains a value indicating that the Lighting Control Type is View Toggle
        /// </summary>
        [I18NInformation(23909)]
        ViewToggle = 0x16,
        // members named by 007, written here; numbers not in the first commit
        NonDimmingLightingControl = 0x17,
        MaintainedScene = 0x18,
        MultiActionScene = 0x19,
        SceneRaiseLower = 0x1A,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BallFountainSchedule = 0x1B,
        CentralSchedule = 0x1C,
        CentralScheduleInverted = 0x1D,
        CentralScheduleInvertedLedsOnAcrossAreas = 0x1E,
        ContactClosure = 0x1F,
        CouplePresetOnOff = 0x20,
        Custom = 0x21,
        DaySceneCountdown = 0x22,
        DimmedCclSceneRaiseLower = 0x23,
        DimmedOnOff = 0x24,
        DimmedSceneRaiseLower = 0x25,
        Down = 0x26,
        GlobalIncandescentSceneRaiseLower = 0x27,
        GlobalSceneOnOff = 0x28,
        GlobalSceneRaiseLower = 0x29,
        GlobalSceneRaiseLowerPrioritized = 0x2A,
        KeypadInterfaceModule = 0x2B,
        KeypadLabeledButton = 0x2C,
        Load = 0x2D,
        LocalIncandescentSceneRaiseLower = 0x2E,
        LocalPresetOnOff = 0x2F,
        LocalSceneRaiseLower = 0x30,
        Lower = 0x31,
        LowerGroup = 0x32,
        LowerOnly = 0x33,
        Macro = 0x34,
        MasterRaiseLower = 0x35,
        MostRecent = 0x36,
        NaturalLightOptimizer = 0x38,
        OnOff = 0x3B,
        PhotoSensorIsolate = 0x3D,
        Program = 0x3E,
        Raise = 0x3F,
        RaiseGroup = 0x40,
        RaiseLower = 0x41,
        RaiseOnly = 0x42,
        RoomTimerOff = 0x43,
        RoomTimerOn = 0x44,
        Scene = 0x45,
        SceneTimeClockRecall = 0x46,
        SecureKeypadButton = 0x47,
        Shortcut = 0x49,
        Splitter = 0x4A,
        Status = 0x4B,
        Switch = 0x4C,
        SystemPress = 0x4D,
        SystemRelease = 0x4E,
        Up = 0x4F,
        Venetian = 0x50,
        Vole = 0x51,
        // named by 016's mock objects; numbers not in the first commit
        Advanced = 0x52,
        ControlledByKeypadButton = 0x53,
        DynaliteConventional = 0x54,
        Remote = 0x55,
        // members named by 047, written here; numbers not in the first commit
        GreenMode = 86,
        NonDimming = 87,
        OpenStopCloseStop = 88,
        Quantum = 89,
        ShadeSibling = 90,
        SmartFlipAndTilt = 92,
        Sunnata = 93,
    }

    #endregion LightingControlType Enumeration Definition
}
