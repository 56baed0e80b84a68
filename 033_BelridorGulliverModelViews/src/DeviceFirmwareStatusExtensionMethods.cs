/*
 * Groups DeviceFirmwareStatusEnum values into the yes-or-no checks asked during a firmware
 * upgrade. Each method compares the status against one or more named states. Some methods build on
 * others: IsUpgradeSuccessfulOrNotStartedOrUploadCompleted extends
 * IsUpgradeSuccessfulOrNotStarted, and HasInstallationEnded extends IsUpgradeSuccessful.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public static class DeviceFirmwareStatusExtensionMethods
{
    /// <summary>
    /// A failed file upload also counts as a failed upgrade. ValidationTimedOut does not count as
    /// failed here; it has its own check.
    /// </summary>
    public static bool IsUpgradeFailed(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus == DeviceFirmwareStatusEnum.InstallationFailed
            || deviceFirmwareStatus == DeviceFirmwareStatusEnum.FileUploadFailed;
    }

    public static bool IsValidationTimedOut(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus == DeviceFirmwareStatusEnum.ValidationTimedOut;
    }

    public static bool IsUpgradeSuccessful(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus == DeviceFirmwareStatusEnum.InstallationCompleted;
    }

    public static bool IsUpgradeSuccessfulOrNotStarted(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus == DeviceFirmwareStatusEnum.InstallationCompleted
            || deviceFirmwareStatus == DeviceFirmwareStatusEnum.NotStarted;
    }

    public static bool IsFileUploadCompleted(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus == DeviceFirmwareStatusEnum.FileUploadCompleted;
    }

    public static bool IsUpgradeSuccessfulOrNotStartedOrUploadCompleted(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus.IsUpgradeSuccessfulOrNotStarted()
          || deviceFirmwareStatus == DeviceFirmwareStatusEnum.FileUploadCompleted;
    }

    /// <summary>
    /// True for InstallationCompleted or InstallationFailed. FileUploadFailed does not count as
    /// ended here, even though IsUpgradeFailed counts it as failed.
    /// </summary>
    public static bool HasInstallationEnded(this DeviceFirmwareStatusEnum deviceFirmwareStatus)
    {
        return deviceFirmwareStatus.IsUpgradeSuccessful()
            || deviceFirmwareStatus == DeviceFirmwareStatusEnum.InstallationFailed;
    }
}
