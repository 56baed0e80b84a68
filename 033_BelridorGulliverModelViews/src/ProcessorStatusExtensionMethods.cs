/*
 * Works out the processor status to show once claiming is done, and decides whether a factory
 * reset is allowed.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;
public static class ProcessorStatusExtensionMethods
{
    /// <summary>
    /// A post-claiming error overrides the given status. ClaimedButUnknownError maps to
    /// UnknownError, and the two missing-item states map to the ProcessorStatus of the same name.
    /// Any other post-claiming status returns the given status unchanged.
    /// </summary>
    public static ProcessorStatus GetProcessorStatus(this ProcessorStatus status, PostClaimingStatus postClaimingStatus)
    {
        switch (postClaimingStatus)
        {
            case PostClaimingStatus.ClaimedButUnknownError:
                return ProcessorStatus.UnknownError;
            case PostClaimingStatus.RootCertificateMissing:
                return ProcessorStatus.RootCertificateMissing;
            case PostClaimingStatus.RegistryKeyMissing:
                return ProcessorStatus.RegistryKeyMissing;
            default:
                return status;
        }
    }

    /// <summary>
    /// Returns false for a processor that is not responding or is missing its root certificate or
    /// registry key; every other status allows a reset.
    /// </summary>
    public static bool CanFactoryReset(this ProcessorStatus status)
    {
        switch (status)
        {
            case ProcessorStatus.NotResponding:
            case ProcessorStatus.RootCertificateMissing:
            case ProcessorStatus.RegistryKeyMissing:
                return false;
            default:
                return true;
        }
    }
}
