/*
 * Carries the outcome of a firmware update for one device and turns it into a localized progress
 * message that names the device's communication path.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class DeviceFirmwareUpdateProgressInfo : ProgressInfo
    {
        public DomainDeviceBase Device { get; private set; }

        public string DeviceCommunicationPathName { get; private set; }

        public UpdateDeviceFirmwareErrorType ErrorType { get; private set; }

        /// <summary>
        /// The device and path are kept for the message, and the update status goes into the
        /// inherited FirmwareOperationStatus.
        /// </summary>
        internal DeviceFirmwareUpdateProgressInfo(DomainDeviceBase device, string deviceCommunicationPathName, FirmwareOperationStatus updateStatus, UpdateDeviceFirmwareErrorType errorType)
        {
            this.Device = device;
            this.DeviceCommunicationPathName = deviceCommunicationPathName;
            FirmwareOperationStatus = updateStatus;
            ErrorType = errorType;
        }

        public override string GetProgressInfoAsString() 
        {
            // Only AckWaitPeriodElapsed is worded with the success title. Every other error type
            // gives the failure title with the error's enum value string added.
            if (ErrorType == UpdateDeviceFirmwareErrorType.AckWaitPeriodElapsed)
            {
                return stringManager.GetString(I18NStringKey.TitleNetsynchUpdateDeviceFirmwareSuccess, DeviceCommunicationPathName);
            }
            else
            {
                return stringManager.GetString(I18NStringKey.TitleNetsynchUpdateDeviceFirmwareFailure, DeviceCommunicationPathName, BelridorEnum.GetValueString(ErrorType));
            }
        }
    }
}
