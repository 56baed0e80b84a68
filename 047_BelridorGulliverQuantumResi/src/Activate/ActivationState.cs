/*
 * Activation states numbered 1 to 25 with explicit values, so none is 0 and
 * default(ActivationState) matches no member.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationState
    {
        /// <summary>
        /// Every value is written out, so inserting a member does not shift existing numbers; a new
        /// member needs an unused value.
        /// </summary>
        EnteringAddressingMode = 1,
        ExitingAddressingModeCorrectly = 2,
        ExitingAddressingModeForcefully = 3,
        AddressingModeEntered = 4,
        AddressingModeExited = 5,
        RetryActivation = 6,
        AddressingCommandResponseReceived = 7,
        SendingBallastsToHighEnd = 8,
        SendingBallastsToLowEnd = 9,
        SendingBallastsToOff = 10,
        BallastsPreparedForActivation = 11,
        FlashingNextBallast = 12,
        FlashingPreviousBallast = 13,
        CanProceedWithoutActivatingAllRepeater = 14,
        InitiateActivationVerification = 15,
        StartActivationVerification = 16,
        PauseActivationVerification = 17,
        ResumeActivationVerification = 18,
        ExitActivationVerification = 19,
        /// <summary>
        /// Values 20 to 23 cover QED shade wiggling, and 24 and 25 cover changes to the processor
        /// activation state.
        /// </summary>
        WiggleNextQEDShade = 20,
        WigglePreviousQEDShade = 21,
        StopQEDShadeWiggling = 22,
        QEDShadeWiggleError = 23,
        ProcessorActivationStateChanging = 24,
        ProcessorActivationStateChanged = 25,
    }
}
