/*
 * Processor upgrade modes numbered 1 to 3; zero matches none of them.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ProcessorFirmwareUpgradeMode
    {
        ForcefulUpgrade = 0x01,
        UpgradeDuringTransfer = 0x02,
        UpgradeDuringPegasusFirmwareUpgrade = 0x03
    }
}
