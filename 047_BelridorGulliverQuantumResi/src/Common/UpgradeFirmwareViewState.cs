/*
 * Stages of the firmware upgrade view, numbered 1 to 4, so a default of zero is none of them.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum UpgradeFirmwareViewState
    {       
        BeforeUpgrade = 0x01,
        UpgradeInProgress = 0x02,
        AfterUpgrade = 0x03,
        RefreshingProcessorStatus = 0x04
    }
}
