/*
 * Lists the parameter kinds that a store command or cycle object can carry, each pinned to an
 * explicit hexadecimal value. Most members carry an AssignmentCommandParameterInformation
 * attribute with a flag, a numeric id and a suffix string. That string is "%" for level and
 * percentage kinds, "°" for GreenOffset and empty elsewhere. Because every value is written out,
 * reordering or inserting members leaves existing numbers unchanged, but a new member must take a
 * value no other member uses. Code that reads the attribute by reflection has to allow for the
 * several members that have none.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// These are the types which apply to info within a store command as well as a cycle object.
    /// </summary>
    public enum AssignmentCommandParameterType
    {
        /// <summary>
        /// Zero is the enum's default, so a parameter field that was never set reads as Unknown.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 6763, "")]
        Unknown = 0x00,

        [AssignmentCommandParameterInformation(false, 6764, "")]
        Fade = 0x01,

        [AssignmentCommandParameterInformation(false, 6765, "")]
        Delay = 0x02,

        /// <summary>
        /// Level, MaxLevel, MinLevel, ShadeLevel, TrimLevelPercentage and BlindsTilt are the
        /// members whose suffix argument is "%".
        /// </summary>
        [AssignmentCommandParameterInformation(false, 6766, "%")]
        Level = 0x03,

        [AssignmentCommandParameterInformation(true, 6767, "")]
        FlashRate = 0x04,

        [AssignmentCommandParameterInformation(false, 6768, "%")]
        MaxLevel = 0x05,

        [AssignmentCommandParameterInformation(false, 6769, "%")]
        MinLevel = 0x06,

        [AssignmentCommandParameterInformation(true, 6770, "")]
        SceneNumber = 0x07,

        [AssignmentCommandParameterInformation(false, 6771, "")]
        PulseTime = 0x08,

        [AssignmentCommandParameterInformation(true, 6772, "")]
        SwitchedLevel = 0x09,

        [AssignmentCommandParameterInformation(true, 6773, "")]
        FanSpeed = 0x0A,

        [AssignmentCommandParameterInformation(true, 6774, "")]
        MotorLimit = 0x0B,

        [AssignmentCommandParameterInformation(true, 6775, "")]
        QedPosition = 0x0C,

        [AssignmentCommandParameterInformation(true, 6776, "")]
        WallState = 0x0D,

        [AssignmentCommandParameterInformation(true, 6777, "")]
        DaylightingState = 0x0E,

        [AssignmentCommandParameterInformation(true, 6778, "")]
        TimeClockState = 0x0F,

        [AssignmentCommandParameterInformation(true, 6779, "")]
        AfterHoursState = 0x10,

        [AssignmentCommandParameterInformation(false, 6780, "%")]
        ShadeLevel = 0x11,

        [AssignmentCommandParameterInformation(true, 6781, "")]
        MaintainedClosureLevel = 0x12,
        [AssignmentCommandParameterInformation(true, 7053, "")]
        HyperionState = 0x13,

        [AssignmentCommandParameterInformation(true, 7057, "")]
        StepNumber = 0x14,
        /// <summary>
        /// PauseTime has no attribute, so a reflection lookup for
        /// AssignmentCommandParameterInformation on it returns nothing.
        /// </summary>
        PauseTime = 0x15,
        [AssignmentCommandParameterInformation(true, 9948, "")]
        LockState = 0x16,
        /// <summary>
        /// The security level kinds from here to SecuritySwitchedFlashLevel all pass false as the
        /// first argument, while SecurityOptions passes true.
        /// </summary>
        [AssignmentCommandParameterInformation(false, 9963, "")]
        SecurityLevel = 0x17,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        SecuritySwitchedLevel = 0x18,
        [AssignmentCommandParameterInformation(false, 9965, "")]
        SecurityShadeLevel = 0x19,
        [AssignmentCommandParameterInformation(false, 9966, "")]
        SecurityFlashLevel = 0x1A,
        [AssignmentCommandParameterInformation(false, 9967, "")]
        SecuritySwitchedFlashLevel = 0x1B,
        [AssignmentCommandParameterInformation(true, 9696, "")]
        SecurityOptions = 0x1C,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        LockedLevel = 0x1D,
        [AssignmentCommandParameterInformation(true, 12282, "")]
        HyperionMode = 0x1E,
        [AssignmentCommandParameterInformation(false, 9964, "")]
        TimeClockMode = 0x1F,
        [AssignmentCommandParameterInformation(true, 13279, "")]
        VariableState = 0x20,
        [AssignmentCommandParameterInformation(true, 11583, "")]
        DaliEmergencyTestType = 0x21,

        [AssignmentCommandParameterInformation(false, 13673, "")]
        ColorLevel = 0x22,
        [AssignmentCommandParameterInformation(false, 13754, "")]
        HeatSetPointLevel = 0x23,
        [AssignmentCommandParameterInformation(false, 13755, "")]
        CoolSetPointLevel = 0x24,
        [AssignmentCommandParameterInformation(false, 14055, "")]
        HVACSystemMode = 0x25,
        [AssignmentCommandParameterInformation(false, 14067, "%")]
        TrimLevelPercentage = 0x26,

        /// <summary>
        /// 0x027 is the same number as 0x27, that is 39; GreenOffset is the only member whose
        /// suffix is "°".
        /// </summary>
        [AssignmentCommandParameterInformation(false, 14226, "°")]
        GreenOffset = 0x027,

        [AssignmentCommandParameterInformation(true, 15571, "")]
        FanExhaust = 0x28,
        [AssignmentCommandParameterInformation(false, 15627, "%")]
        BlindsTilt = 0x29,
        [AssignmentCommandParameterInformation(false, 15720, "")]
        SecurityBlindLevel = 0x2A,
        [AssignmentCommandParameterInformation(false, 26587, "")]
        VenetianBlindAffectedProperties = 0x2B,
        [AssignmentCommandParameterInformation(false, 17597, "")]
        HvacScheduleState = 0x2C,
        [AssignmentCommandParameterInformation(false, 17598, "")]
        AdjustSetPoints = 0x2D,
        [AssignmentCommandParameterInformation(true, 17596, "")]
        IntegrationCommand = 0x2E,
        [AssignmentCommandParameterInformation(true, 18969, "")]
        HvacOperatingMode = 0x2F,
        [AssignmentCommandParameterInformation(true, 18970, "")]
        HvacFanSpeed = 0x30,
        [AssignmentCommandParameterInformation(true, 21290, "")]
        LevelOptions = 0x31,
        /// <summary>
        /// The values 0x33 and 0x34 belong to no member, so the sequence jumps from 0x32 to 0x35.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 22887, "")]
        CsdIdForSlider = 0x32,
        /// <summary>
        /// From AdjustTarget through NaturalLightOptimizerID no member carries the attribute, so
        /// any per-member lookup must handle its absence.
        /// </summary>
        AdjustTarget = 0x35,
        TargetSetPoint = 0x36,
        NegativeDeltaValue = 0x37,
        PositiveDeltaValue = 0x38,
        AdjustDeltaValues = 0x39,
        ComponentNumberRange = 0x3A,
        IntensityType = 0x3B,
        IntensityValue = 0x3C,
        TemperatureSensor = 0x3D,
        /// <summary>
        /// Vibrancy takes 0x3F, and 0x3E is left without a member.
        /// </summary>
        Vibrancy = 0x3F,
        CIE1931X = 0x40,
        CIE1931Y = 0x41,
        ColorSwatchTemplateID = 0x42,
        AutoVibrancy = 0x43,
        NaturalShowObjectId = 0x44,
        WarmDimCurveId = 0x45,
        NaturalShowCurveGuideObjectID = 0x46,
        CCT = 0x47,
        LocalLevelType = 0x48,
        KaleidoDisplayID = 0x49,
        NaturalLightOptimizerEnabledState = 0x4A,
        NaturalLightOptimizerID = 0x4B,
        /// <summary>
        /// Attributes resume here for the room-state members through MakeUpRoomState.
        /// </summary>
        [AssignmentCommandParameterInformation(true, 36505, "")]
        RentedSpaceState = 0x4C,
        [AssignmentCommandParameterInformation(true, 36551, "")]
        AutomationEnabled = 0x4D,
        [AssignmentCommandParameterInformation(true, 36553, "")]
        InitialEntryPending = 0x4E,
        [AssignmentCommandParameterInformation(true, 36298, "")]
        TurnDownSceneActivationPending = 0x4F,
        [AssignmentCommandParameterInformation(true, 36552, "")]
        DoNotDisturbState = 0x50,
        [AssignmentCommandParameterInformation(true, 36556, "")]
        MakeUpRoomState = 0x51,
        /// <summary>
        /// The occupancy members that close the list again have no attribute and run contiguously
        /// from 0x52 to 0x5A.
        /// </summary>
        OccupiedLevel = 0x52,
        OccupiedFade = 0x53,
        UnoccupiedLevel = 0x54,
        UnoccupiedFade = 0x55,
        OccupancyMode = 0x56,
        OccupancySensitivity = 0x57,
        OccupancyTimeout = 0x58,
        OccupancyParametersBitmap = 0x59,
        /// <summary>
        /// The trailing comma lets a new member be appended without editing this line; its value
        /// must be above 0x5A or one of the unused gaps.
        /// </summary>
        OccupancyProcessingState = 0x5A,

        // The members that the catalogue (036) names.
        ColorMode = 91
    }
}
