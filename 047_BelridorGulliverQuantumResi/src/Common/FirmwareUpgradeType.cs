/*
 * Separates processor firmware upgrades from PegasusDevicesFirmwareUpgrade; Unknown is zero.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum FirmwareUpgradeType
    {
        Unknown,

        ProcessorFirmwareUpgrade,

        PegasusDevicesFirmwareUpgrade
    }
}
