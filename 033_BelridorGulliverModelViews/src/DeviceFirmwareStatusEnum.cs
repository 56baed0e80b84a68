/*
 * Tracks one device's firmware upgrade through an overall result and then separate file upload,
 * installation and validation phases, each phase with its own progress and failure values.
 */
namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// This indicates the state of upgrade.
    /// </summary>
    public enum DeviceFirmwareStatusEnum {
        NotStarted,
        Started,
        Passed,
        Failed,
        FirmwareUpgradeNeeded,
        AlreadyUptoDate,
        FileUploadInProgress,
        FileUploadCompleted,
        FileUploadFailed,
        InstallationInProgress,
        InstallationCompleted,
        InstallationFailed,
        ValidationTimedOut,
        // members named by 047, written here; numbers not in the first commit
        AwaitFirmwareAllocation = 13,
        DeviceVersionUptodate = 14,
        StableVersionAvailable = 15,
        Unknown = 16,
        UpdateAvailable = 17,
        UpgradeRequired = 18
    }
}
