/*
 * Tags ballast-addressing feedback. The tags cover entering, exiting and finalizing addressing
 * mode, assigning and unassigning addresses, ballast lists by address state, affected areas, and
 * subscription responses.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.BallastFeedbackResourceRepresentation
{
    public enum BallastFeedbackType
    {
        Unknown,
        AddressedBallasts,
        AreasAffectingBallastAddressing,
        AssignAddress,
        EnterAddressingMode,
        ExitAddressingMode,
        FailedBallasts,
        FinalizeAddressingMode,
        UnaddressedBallasts,
        UnassignAddress,
        SubscriptionResponse
    }
}
