/*
 * Manages firmware upgrades for firmware-upgradable devices and raises property-change
 * notifications so a bound view can follow the remaining time, upgrade state, priority and
 * cancellation flag. Each upgrade, resync and refresh call takes a cancellation token source from
 * the caller, and ResetProperties clears the tracked values between runs.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public interface ILeapDeviceUpdateManager : System.ComponentModel.INotifyPropertyChanged
    {
        double EstimatedTimeRemainingInSeconds { get; set; }

        bool IsCancellationRequested { get; set; }

        DeviceFirmwareUpgradeState DeviceFirmwareUpgradeState { get; set; }

        DeviceUpgradeCategory UpgradePriority { get; set; }

        void UpgradeDevices(IEnumerable<IPegasusFirmwareUpgradableObject> devicesToUpgrade, System.Threading.CancellationTokenSource cancellationTokenSourceUI);

        /// <summary>
        /// The caller passes retryAttemptsRemaining as the number of refresh attempts still allowed
        /// for the listed devices.
        /// </summary>
        void RefreshDeviceFirmwarePackageAndFirmwareVersion(ProcessorModelView processorModelView, List<IPegasusFirmwareUpgradableObject> devicesNeedToBeRefreshed, int retryAttemptsRemaining, System.Threading.CancellationTokenSource cancellationTokenSource);

        void ReSyncDeviceUpgrade(IEnumerable<ProcessorModelView> pegasusProcessors, System.Threading.CancellationTokenSource cancellationTokenSourceUI);

        int GetEstimatedTimeForUpload(IEnumerable<IPegasusFirmwareUpgradableObject> devices);

        /// <summary>
        /// Reset the properties of device updater
        /// </summary>
        void ResetProperties();
    }
}
