/*
 * Reports a device's firmware upgrade needs, for its own firmware and for each external firmware
 * keyed by name, along with whether firmware info exists and a status display string.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews {
    public interface ICcxFirmwareInfoProvider {
        (DeviceFirmwareUpgradeType? UpgradeNeeded, Dictionary<string, DeviceFirmwareUpgradeType> ExternalFirmwareUpgradeNeeded) GetDeviceFirmwareStatus(IFirmwareUpgradableObject device);

        bool HasDeviceFirmwareInfo(IFirmwareUpgradableObject device);

        string GetFirmwareStatusDisplayString(IFirmwareUpgradableObject device);
    }
}
