using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This is the list of LedLogic.
    /// It should be the same for all LCPs.
    /// This code is dynamic based on the actual reference info
    /// loaded from the server, so we can change the LedStates without
    /// changing this code.
    /// </summary>
    public enum LedLogicType
    {
        /// <summary>
        /// Unknown - LED logic is unknown.
        /// Use LogicDefinedByComponents to support the system spec of
        /// "defined by components".
        /// </summary>
        [I18NInformation(I18NLabels.Unknown)]
        Unknown = 0,

        /// <summary>
        /// Room - Use the room to figure the LED
        /// </summary>
        [I18NInformation(I18NLabels.Room)]
        Room = 1,

        /// <summary>
        /// Scene - Use the current scene to figure the LED
        /// </summary>
        [I18NInformation(I18NLabels.Scene)]
        Scene = 2,

        /// <summary>
        /// Pathway - Use the pathway button
        /// </summary>
        [I18NInformation(I18NLabels.Pathway)]
        Pathway = 3,

        /// <summary>
        /// Momentary - On when pressed.
        /// </summary>
        [I18NInformation(I18NLabels.MomentaryOnWhenPressed)]
        MomentaryOnWhenPressed = 4,

        /// <summary>
        /// Light - Determined by a light, see RS232
        /// </summary>
        [I18NInformation(I18NLabels.ViaRS232)]
        ViaRS232 = 5,

        /// <summary>
        /// Always On
        /// </summary>
        [I18NInformation(I18NLabels.AlwaysOn)]
        AlwaysOn = 6,

        /// <summary>
        /// On,  while pressed, defaults to about zone
        /// </summary>
        [I18NInformation(I18NLabels.OnWhilePressed)]
        OnWhilePressed = 7,

        /// <summary>
        /// For the fan on button: On when any fan on button is on and off when all fan off buttons are off
        /// </summary>
        [I18NInformation(I18NLabels.OnWhenAnyFanOnButtonIsOn)]
        OnWhenAnyFanOnButtonIsOn = 8,

        /// <summary>
        /// For a shade, on while the shade is moving.
        /// </summary>
        [I18NInformation(I18NLabels.OnWhenMoving)]
        OnWhenMoving = 9,

        /// <summary>
        /// Flash While Moving - for binary switches.
        /// </summary>
        [I18NInformation(I18NLabels.FlashWhileMoving)]
        FlashWhileMoving = 10,

        /// <summary>
        /// This is for shade toggle buttons.  It is on when up
        /// and off when down and off when off.
        /// </summary>
        [I18NInformation(I18NLabels.StateDependent)]
        StateDependent = 11,

        /// <summary>
        /// Defined By Local Load - missing support in LCPs
        /// </summary>        
        [I18NInformation(I18NLabels.DefinedByLocalLoad)]
        DefinedByLocalLoad = 13,

        /// <summary>
        /// Shade toggle: Rapid Flash While Moving
        /// </summary>
        [I18NInformation(I18NLabels.ShadeToggleRapidFlashWhileMoving)]
        ShadeToggleRapidFlashWhileMoving = 14,

        /// <summary>
        /// Shade toggle: Flash While Moving
        /// </summary>
        [I18NInformation(I18NLabels.ShadeToggleFlashWhileMoving)]
        ShadeToggleFlashWhileMoving = 15,

        /// <summary>
        /// Shade toggle: On While Moving
        /// </summary>
        [I18NInformation(I18NLabels.ShadeToggleOnWhileMoving)]
        ShadeToggleOnWhileMoving = 16,
        // members named by 007, written here; numbers not in the first commit
        Standard = 17,
        None = 18,
        MultipleVariableState = 19,
        On = 20,
        StayOnWhenPressed = 21,
        StayOffWhenPressed = 22,
        ButtonTap = 24,
        AdvancedToggle = 25,
        RemoteZone = 27,
        OnAsLilAndMoving = 28,
        OnWhenSceneActive = 29,
        OnWhenPressed = 30,
        OnWhenAnyZoneLight = 31,
        FollowPresetOption = 32,
        Disabled = 33,
        AnyColorProcessOutput = 34,
        NoLedProcessOutput = 35,
        // named by 033, written here; numbers not in the first commit
        AillustratedCloa = 36,
        Automatic = 37,
        ButtonState = 38,
        FadeIntensity = 39,
        FollowsArea = 40,
        FollowsDeviceLocation = 41,
        FollowsLevel = 42,
        GrafikOrWallStation = 44,
        LightingState = 45,
        LightingTrack = 46,
        LoadIntensity = 47,
        LoadOnOff = 48,
        NightLight = 49,
        NoLeds = 50,
        OffWhenNoSceneIsActive = 51,
        OnWhenAllZoneDevicesAreOff = 52,
        OnWhenAnyZoneDeviceIsOn = 53,
        OnWhenNoSceneIsActive = 54,
        SelectiveModeLowAndHigh = 55,
        SingleControl = 56,
        StayOnSettingDependsOnUsage = 57,
        ThreePosFadeIntensity = 58,
        TimeClock = 59,
        TimeClockState = 60,
        TimeClock_FadeIntensity = 61,
        TimeClock_NightLight = 62,
        Undefined = 63,
        UserIndicate = 64,
        // members named by 047, written here; numbers not in the first commit
        AdvancedMultiStage = 65,
        Intensity = 66,
        Latching = 67,
        PresetController = 68,
        ProgramTimeclocks = 69,
        ShowButtonPress = 70
    }
}
