/*
 * Commands that a preset assignment can carry, from level, scene and motor moves to sequences,
 * locks, security levels, HVAC and shade tilt.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    public enum AssignmentCommandType
    {
        Unknown = 0,
        /// <summary>
        /// Unaffected (1) is separate from Unknown (0), and default(AssignmentCommandType) is
        /// Unknown.
        /// </summary>
        Unaffected = 1,
        GotoLevel = 2,
        GotoSwitchedLevel = 3,
        Flash = 4,
        GotoScene = 5,
        GotoQedPosition = 6,
        GotoMotorLimit = 7,
        GotoSpeed = 8,
        /// <summary>
        /// Open (9) and Close (10) do not match PartitionWallState, where Close is 1 and Open is 2,
        /// so map between them by name.
        /// </summary>
        Open = 9,
        Close = 10,
        Stop = 11,
        Pulse = 12,
        GoToWallState = 13,
        SetDaylightingState = 14,
        SetTimeClockState = 15,
        GoToShadeLevel = 16,
        SetAfterHoursState = 17,
        GoToMaintainedClosureLevel = 18,
        GoToLockState = 19,
        SetHyperionState = 20,
        SequenceStop = 21,
        SequencePause = 22,
        SequenceStartNext = 23,
        SequencePrevious = 24,
        GoToSequenceStep = 25,
        SequenceContinue = 26,
        GotoLevelWithOptions = 27,
        /// <summary>
        /// The GoToSecurity members from 28 to 32 form one contiguous run, while
        /// GoToSecurityShadeLevelWithTilt stands apart at 48.
        /// </summary>
        GoToSecurityLevel = 28,
        GoToSecuritySwitchedLevel = 29,
        GoToSecurityShadeLevel = 30,
        GoToSecurityFlash = 31,
        GoToSecuritySwitchedFlash = 32,
        SetOccupiedLevel = 33,
        SetUnOccupiedLevel = 34,
        SetDaylightingTSP = 35,
        SetUnoccupiedLevelAndEvaluate = 36,
        SetOccupiedLevelAndEvaluate = 37,
        SetHyperionMode = 38,
        GoToVariableState = 39,
        StartDaliEmergencyTest = 40,
        SetTimeClockMode = 41,
        GoToDMXColorLevel=42,
        GoToGreenTrim=43,
        UpdateHVACData = 44,
        HVACGoToSystemMode = 45,
        GoToShadeLevelWithTilt =46,
        /// <summary>
        /// No member has the value 47, so the values jump from 46 to 48 and
        /// (AssignmentCommandType)47 is undefined.
        /// </summary>
        GoToSecurityShadeLevelWithTilt=48,
        GotoExhaust = 49,
        OpenVenetianBlind = 50,
        CloseVenetianBlind = 51,
        GoToIntegrationCommand = 52,
        OpenMotor = 53,
        CloseMotor = 54,
        SetActiveSlider = 55,
        GoToDeviceLockState = 56,
        StopAfterClose = 57,
        StopAfterOpen = 58
    }
}
