/*
 * Recoverable error for activation data that does not match a device's class. It logs the
 * activation data, the device class, the object type and the full path, and gives the user a
 * localized message naming the device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
internal record ActivatedDeviceDoesNotMatchLogicalDevice(ActivationData activationData, DomainDeviceBase domainDevice) : IRecoverableError
{
    private static ILogger<ActivatedDeviceDoesNotMatchLogicalDevice> Log => BelridorLogging<ActivatedDeviceDoesNotMatchLogicalDevice>.Log;
    public UserReportOptions UserReport => UserReportOptions.ShowAsNeedsUserAction;
    /// <summary>
    /// The field initializer runs once per instance, so each error obtains its own reader when it
    /// is constructed.
    /// </summary>
    readonly IBelridorI18NReaderInstance StringManagerHWQSUI = BelridorI18NReader.GetReader().GetInstance();
    public void LogErrorMessage()
    {
        // Logged at information level. The log uses FullPath, while the user message uses the
        // angle-separated graphical path.
        Log.LogInformation("Found new activation data {ActivationData} that does not match device class {DeviceClassType} for {ObjectType} {FullPath}",
            activationData, domainDevice.DeviceClassType, domainDevice.ObjectType, domainDevice.FullPath);
    }

    public string UserFacingErrorDescription()
    {
        return StringManagerHWQSUI.GetString(
            I18NStringKey.E_DeviceActivationTypeMismatch,
            domainDevice.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }
}
