/*
 * Kinds of parameter that a preset assignment command carries, such as fade, delay, level, scene
 * number, lock state or setpoints; every value from 0 to 50 is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    public enum ParameterType
    {
        Unknown = 0,
        Fade = 1,
        Delay = 2,
        Level = 3,
        FlashRate = 4,
        MaxLevel = 5,
        MinLevel = 6,
        /// <summary>
        /// The numbers do not line up with AssignmentCommandGroup or AssignmentCommandType:
        /// SceneNumber is 7 here, GotoScene is 5 and AreaScene is 3, so never cast one enum into
        /// another.
        /// </summary>
        SceneNumber = 7,
        PulseTime = 8,
        SwitchedLevel = 9,
        FanSpeed = 10,
        MotorLimit = 11,
        QedPosition = 12,
        WallState = 13,
        DaylightingState = 14,
        TimeClockState = 15,
        AfterHoursState = 16,
        ShadeLevel = 17,
        MaintainedClosureLevel = 18,
        HyperionState = 19,
        StepNumber = 20,
        PauseTime = 21,
        LockState = 22,
        SecurityLevel = 23,
        SecuritySwitchedLevel = 24,
        SecurityShadeLevel = 25,
        SecurityFlashLevel = 26,
        SecuritySwitchedFlashLevel = 27,
        SecurityOptions = 28,
        LockedLevel = 29,
        HyperionMode = 30,
        TimeClockMode = 31,
        VariableState = 32,
        DaliEmergencyTestType = 33,
        ColorLevel = 34,
        /// <summary>
        /// HVAC-related parameters are split across 35–37 and 44–48 rather than kept together, so a
        /// single range test will not select them all.
        /// </summary>
        HeatSetPointLevel = 35,
        CoolSetPointLevel = 36,
        HVACSystemMode = 37,
        TrimLevelPercentage = 38,
        GreenOffset = 39,  
        FanExhaust = 40,
        BlindsTilt = 41,
        SecurityBlindLevel = 42,
        VenetianBlindAffectedProperties = 43,
        HvacScheduleState = 44,
        AdjustSetpoints = 45,
        IntegrationCommand = 46,
        HvacOperatingMode = 47,
        HvacFanSpeed = 48,
        LevelOptions = 49,
        CsdIdForSlider = 50
    }
}
