/*
 * Names the commands an assignment can issue, most with an I18NInformation id. The first block
 * takes implicit values counting up from zero, and from GoToShadeLevelWithTilt on every value is
 * written out, with gaps left between some of them. Several members share an id with another
 * command, and the closing block from GotoOccupiedLevel on has no attribute at all.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Assignment Command types
    /// </summary>
    public enum AssignmentCommandType
    {
        /// <summary>
        /// Unknown is 0, the enum default, and each following member without an explicit value is
        /// one more than the one before.
        /// </summary>
        [I18NInformation(2986)]
        Unknown,
        [I18NInformation(1756)]
        Unaffected,
        [I18NInformation(7962)]
        GotoLevel,
        [I18NInformation(7963)]
        GotoSwitchedLevel,
        [I18NInformation(7964)]
        Flash,
        [I18NInformation(7965)]
        GotoScene,
        [I18NInformation(7966)]
        GotoQedPosition,
        [I18NInformation(7967)]
        GotoMotorLimit,
        [I18NInformation(7968)]
        GotoSpeed,
        [I18NInformation(1005)]
        Open,
        [I18NInformation(1006)]
        Close,
        [I18NInformation(1007)]
        Stop,
        [I18NInformation(7969)]
        Pulse,
        [I18NInformation(7970)]
        GoToWallState,
        [I18NInformation(7971)]
        SetDaylightingState,
        [I18NInformation(7972)]
        SetTimeClockState,
        [I18NInformation(7973)]
        GoToShadeLevel,
        [I18NInformation(7974)]
        SetAfterHoursState,
        [I18NInformation(7975)]
        GoToMaintainedClosureLevel,
        [I18NInformation(7976)]
        GoToLockState,
        [I18NInformation(7977)]
        SetHyperionState,
        /// <summary>
        /// The sequence commands from SequenceStop to SequenceContinue occupy the values 21 through
        /// 26.
        /// </summary>
        [I18NInformation(7978)]
        SequenceStop,
        [I18NInformation(7979)]
        SequencePause,
        [I18NInformation(7980)]
        SequenceStartNext,
        [I18NInformation(7981)]
        SequencePrevious,
        [I18NInformation(7982)]
        GoToSequenceStep,
        [I18NInformation(7983)]
        SequenceContinue,
        [I18NInformation(21289)]
        GotoLevelWithOptions,
        [I18NInformation(9699)]
        GoToSecurityLevel,
        [I18NInformation(9960)]
        GoToSecuritySwitchedLevel,
        [I18NInformation(9961)]
        GoToSecurityShadeLevel,
        [I18NInformation(9917)]
        GoToSecurityFlash,
        [I18NInformation(9962)]
        GoToSecuritySwitchedFlash,
        [I18NInformation(12161)]
        SetOccupiedLevel,
        [I18NInformation(12163)]
        SetUnOccupiedLevel,
        [I18NInformation(12177)]
        SetDaylightingTSP,
        [I18NInformation(12164)]
        SetUnoccupiedLevelAndEvaluate,
        [I18NInformation(12162)]
        SetOccupiedLevelAndEvaluate,
        [I18NInformation(12281)]
        SetHyperionMode,
        [I18NInformation(13275)]
        GoToVariableState,
        [I18NInformation(11582)]
        StartDaliEmergencyTest,
        [I18NInformation(12397)]
        SetTimeClockMode,
        [I18NInformation(13677)]
        GoToDMXColorLevel,
        [I18NInformation(14066)]
        GoToGreenTrim,
        [I18NInformation(13756)]
        UpdateHVACData,
        /// <summary>
        /// Counting from Unknown at 0, HVACGoToSystemMode lands on 45; inserting any member above
        /// here would push it to 46 and make it share a value with GoToShadeLevelWithTilt.
        /// </summary>
        [I18NInformation(14053)]
        HVACGoToSystemMode,
        /// <summary>
        /// The blank line does not detach this attribute; it still applies to
        /// GoToShadeLevelWithTilt, and the value 47 is left unused.
        /// </summary>
        [I18NInformation(15626)]

        GoToShadeLevelWithTilt = 46,
        [I18NInformation(15704)]
        GoToSecurityShadeLevelWithTilt = 48,

        [I18NInformation(15582)]
        GotoExhaust = 49,

        [I18NInformation(26585)]
        OpenVenetianBlind = 50,
        [I18NInformation(26584)]
        CloseVenetianBlind = 51,
        [I18NInformation(17595)]
        GoToIntegrationCommand = 52,
        /// <summary>
        /// OpenMotor and CloseMotor reuse the ids 1005 and 1006 given to Open and Close.
        /// </summary>
        [I18NInformation(1005)]
        OpenMotor = 53,
        [I18NInformation(1006)]
        CloseMotor = 54,
        [I18NInformation(22886)]
        SetActiveSlider = 55,
        /// <summary>
        /// GoToDeviceLockState is the only member between GoToShadeLevelWithTilt and
        /// GotoOccupiedLevel without an attribute.
        /// </summary>
        GoToDeviceLockState = 56,
        /// <summary>
        /// StopAfterClose and StopAfterOpen reuse 1007, the id given to Stop.
        /// </summary>
        [I18NInformation(1007)]
        StopAfterClose = 57,
        [I18NInformation(1007)]
        StopAfterOpen = 58,
        [I18NInformation(13756)]
        AdjustHvacZoneDeltas = 59,
        [I18NInformation(13756)]
        SetBacklightIntensity = 60,
        [I18NInformation(13756)]
        SetStatusIntensity = 61,
        [I18NInformation(2833)]
        ActivateLoadShed = 62,
        [I18NInformation(2834)]
        DeactivateLoadShed = 63,
        /// <summary>
        /// No member from here to the end has an attribute, and the values 67, 71, 75 and 76 belong
        /// to no member.
        /// </summary>
        GotoOccupiedLevel = 64,
        GotoUnOccupiedLevel = 65,
        GotoOccupancyGracePeriodRestoreLevel = 66,

        ChangeOccupancyZoneSettings = 68,
        ChangeOccupancySensorSettings = 69,
        TemperatureSensors = 70,
        GoToLoadState = 72,
        GoToNaturalShow = 73,
        GoToNaturalShowCurveGuide = 74,
        ActivateKaleidoDisplay = 77,
        GoToLocalLevel = 78,
        SetNaturalLightOptimizerEnabledState = 79,
        UpdateRentableSpaceProperties = 80,
        GoToAnyState = 81,

        // The members that the catalogue (036) names.
        FastOff = 82,
        FastOn = 83,
        GoToLangLedColorLevel = 84,
        GoToLangLedLightLevel = 85,
        LowerShadeLevel = 86,
        RaiseShadeLevel = 87
    }
}
