/*
 * String table I18NLabels: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Only const strings live here, so the class has no state and cannot be instantiated. Each
    /// const is copied into a caller's compiled code when that caller is built, so a changed value
    /// reaches another assembly only after that assembly is rebuilt.
    /// </summary>
    public static class I18NLabels
    {
        /// <summary>
        /// Members are kept in ordinal order of their names. In that order every uppercase letter
        /// sorts before every lowercase one, so a new key goes where that comparison puts it, not
        /// where dictionary order would.
        /// </summary>
        public const string AllShadeStateClose = "AllShadeStateClose";
        public const string AllShadeStateOpen = "AllShadeStateOpen";
        public const string AllShadeStateStop = "AllShadeStateStop";
        public const string AlwaysOn = "AlwaysOn";
        public const string ClearOverride = "ClearOverride";
        public const string Close = "Close";
        public const string CustomLightLevel = "CustomLightLevel";
        public const string DefinedByLocalLoad = "DefinedByLocalLoad";
        /// <summary>
        /// DisableUntilEndOfDay sits above Disabled because the two names first differ at the
        /// eighth character, where 'U' (85) is lower than 'd' (100).
        /// </summary>
        public const string DisableIndefinitely = "DisableIndefinitely";
        public const string DisableUntilEndOfDay = "DisableUntilEndOfDay";
        public const string Disabled = "Disabled";
        public const string DisabledUntilEndOfDay = "DisabledUntilEndOfDay";
        public const string DurationTest = "DurationTest";
        public const string Enabled = "Enabled";
        public const string EnabledAndRunLastEvent = "EnabledAndRunLastEvent";
        public const string EnabledAndRunMissedEvents = "EnabledAndRunMissedEvents";
        public const string FlashWhileMoving = "FlashWhileMoving";
        public const string FunctionTest = "FunctionTest";
        public const string High = "High";
        public const string HyperionStateEnabled = "HyperionStateEnabled";
        public const string LedDefer = "LedDefer";
        public const string LedFlashFast = "LedFlashFast";
        public const string LedFlashSlow = "LedFlashSlow";
        public const string LedOff = "LedOff";
        public const string LedOn = "LedOn";
        public const string Locked = "Locked";
        public const string Low = "Low";
        public const string LowerMotorZone = "LowerMotorZone";
        public const string ManualControlTypeRemote = "ManualControlTypeRemote";
        public const string ManualControlTypeTouchScreen = "ManualControlTypeTouchScreen";
        public const string ManualControlTypeWallControl = "ManualControlTypeWallControl";
        public const string Medium = "Medium";
        public const string MediumHigh = "MediumHigh";
        public const string MomentaryOnWhenPressed = "MomentaryOnWhenPressed";
        /// <summary>
        /// Off precedes On because 'f' is lower than 'n'. OnWhenAnyFanOnButtonIsOn, OnWhenMoving
        /// and OnWhilePressed precede Open because after "O" the 'n' ranks above 'p', and after
        /// "On" the 'W' (87) ranks below 'p' (112).
        /// </summary>
        public const string Off = "Off";
        public const string On = "On";
        public const string OnWhenAnyFanOnButtonIsOn = "OnWhenAnyFanOnButtonIsOn";
        public const string OnWhenMoving = "OnWhenMoving";
        public const string OnWhilePressed = "OnWhilePressed";
        public const string Open = "Open";
        public const string OverridenUntilEndOfDay = "OverridenUntilEndOfDay";
        public const string Pathway = "Pathway";
        public const string RaiseMotorZone = "RaiseMotorZone";
        public const string Room = "Room";
        public const string Scene = "Scene";
        public const string SequenceContinue = "SequenceContinue";
        public const string SequencePause = "SequencePause";
        public const string SequencePrevious = "SequencePrevious";
        public const string SequenceStartNext = "SequenceStartNext";
        public const string SequenceStop = "SequenceStop";
        public const string ShadeToggleFlashWhileMoving = "ShadeToggleFlashWhileMoving";
        public const string ShadeToggleOnWhileMoving = "ShadeToggleOnWhileMoving";
        public const string ShadeToggleRapidFlashWhileMoving = "ShadeToggleRapidFlashWhileMoving";
        public const string StateDependent = "StateDependent";
        public const string TimeClockDisabled = "TimeClockDisabled";
        public const string TimeClockEnabled = "TimeClockEnabled";
        /// <summary>
        /// Each value is its member's name, and names are unique, so no two keys here are equal.
        /// Unknown and UnkownIntensity are separate keys, ordered by their fourth characters, 'n'
        /// before 'o'.
        /// </summary>
        public const string Unknown = "Unknown";
        public const string UnkownIntensity = "UnkownIntensity";
        public const string Unlocked = "Unlocked";
        /// <summary>
        /// ViaRS232 is last because 'V' is the highest first letter used here; a key starting with
        /// 'W' would go below it.
        /// </summary>
        public const string ViaRS232 = "ViaRS232";
    }
}
