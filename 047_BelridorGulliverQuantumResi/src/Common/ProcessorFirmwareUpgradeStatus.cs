/*
 * Upgrade outcome across processors: all succeeded, all failed, some failed, or retrying.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ProcessorFirmwareUpgradeStatus
    {
        Unknown = 0,
        UpgradeSucceededForAll = 0x01,
        UpgradeFailedForAll = 0x02,
        UpgradeFailedForSome = 0x03,
        RetryingUpgrade = 0x04
    }
}
