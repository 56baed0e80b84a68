/*
 * Troubleshooting outcomes: whether any setting changed, a certificate mismatch, a cancel that
 * continues to transfer, or processors split across subnets or interfaces.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum TroubleshootingStatus
    {
        NoSettingHasBeenUpdated,
        AnySettingUpdated,
        SubsystemCertificateMismatch,
        TroubleShootingCancelledAndContinueToTransfer,
        AllProcsAreNotInSameSubnet,
        AllProcsAreNotOnSameNetworkInterfaceWithWSSDisabled,
        AllProcsAreNotOnSameNetworkInterfaceWithWSSEnabled
    }
}
