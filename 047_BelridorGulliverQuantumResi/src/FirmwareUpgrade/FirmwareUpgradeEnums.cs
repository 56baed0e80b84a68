/*
 * Written here (not in the first commit): the enums of the firmware upgrade screens, with the members
 * their callers name: how the upgrade dialog opens (with or without the choice of device types), the
 * stage the upgrade has reached, which device types the selection screen upgrades, and where the
 * selection screen's device status read stands.
 */
namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    public enum FirmwareUpgradeScreenMode
    {
        WithDeviceTypeSelection = 0,
        WithoutDeviceTypeSelection = 1,
    }

    public enum FirmwareUpgradeStages
    {
        UpgradeNotStarted = 0,
        UpgradeInProgress = 1,
        UpgradeFinished = 2,
    }

    public enum LinkAndDeviceTypeSelectionMode
    {
        AllDeviceTypes = 0,
        SelectedDeviceTypes = 1,
    }

    public enum Status
    {
        FetchingDeviceStatus = 0,
        DeviceStatusFetched = 1,
        OfflineMode = 2,
    }
}
