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
        SceneRaiseLower = 0x1A
    }

    #endregion LightingControlType Enumeration Definition
}
