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
        ValidationTimedOut
    }
}
