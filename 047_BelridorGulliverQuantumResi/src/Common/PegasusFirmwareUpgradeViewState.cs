/*
 * View states for the device firmware upgrade screen, each pinned to an explicit number from -1 to
 * 20. RefreshingStatus sits at -1, and Unknown keeps the zero default. The states cover warnings,
 * processor and device upgrade phases, cancellation, and validation outcomes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum PegasusFirmwareUpgradeViewState
    {
        RefreshingStatus = -1,
        Unknown = 0,
        SystemBusyWarning = 1,
        ProcessorUpgradeNeededWarning = 2,
        UpgradingProcessors = 3,
        ProcessorUpgradeFailedWarning = 4,
        UpgradingDevices = 5,
        FinalizingDeviceUpgrade = 6,
        DevicesUpgradedSuccessfully = 7,
        UpgradeFailed = 8,
        CancelUpgrade = 9,
        ProcessorsNotConnectedWarning = 10,
        NoRespondingDeviceWarning = 11,
        AllRespondingDevicesUptoDate = 12,
        AllDevicesUpToDate = 13,
        CheckingProcessorResponseState = 14,
        CheckingDeviceFirmwareVersion = 15,
        CancellingUpgrade = 16,
        PrioritizeBackgroundUpgrade = 17,
        ProcessorsNotAvailableForFirmwareUpgrade = 18,
        UpgradeNotValidated = 19,
        /// <summary>
        /// A separate value of 20, not the flag combination UpgradeFailed | UpgradeNotValidated,
        /// which would be 27.
        /// </summary>
        UpgradeFailedAndNotValidated=20
    }
}
