/*
 * Progress entry for one update-device command on a link, recording the command parameters, a
 * status, a device firmware error type and the link id.
 */
using System.Text;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class QSDeviceFirmwareUpdateProgressInfo : ProgressInfo
    {
        internal UpdateDeviceCommandParameters CurrentCommandParameters { get; private set; }

        public UpdateDeviceFirmwareErrorType ErrorType { get; private set; }

        public uint LinkId { get; private set; }

        internal QSDeviceFirmwareUpdateProgressInfo(UpdateDeviceCommandParameters currentCommandParameters, FirmwareOperationStatus updateStatus, UpdateDeviceFirmwareErrorType errorType, uint linkId)
        {
            // ErrorMessage is never set here and stays null.
            this.CurrentCommandParameters = currentCommandParameters;
            this.FirmwareOperationStatus = updateStatus;
            this.ErrorType = errorType;
            this.LinkId = linkId;
        }

        /// <summary>
        /// The text is chosen by ErrorType, not by status. An ongoing update on the link gives the
        /// already-ongoing message, NoFailure gives the start message, and any other value gives
        /// the completion message with the error type's name. All three name the device class of
        /// the current command.
        /// </summary>
        public override string GetProgressInfoAsString()
        {
            if (this.ErrorType == UpdateDeviceFirmwareErrorType.FirmwareUpdateOngoingForLink)
            {
                return stringManager.GetString(I18NStringKey.ProcessorCommands_UpdateDeviceFirmwareCommand_FirmwareUpdateAlreadyOngoing, BelridorEnum.GetValueString(this.CurrentCommandParameters.DeviceInfo.DeviceClassType));
            }
            else if (this.ErrorType == UpdateDeviceFirmwareErrorType.FirmwareUpdate_NoFailure)
            {
                return stringManager.GetString(I18NStringKey.ProcessorCommands_UpdateDeviceFirmwareCommand_Start, BelridorEnum.GetValueString(this.CurrentCommandParameters.DeviceInfo.DeviceClassType));
            }

            return stringManager.GetString(I18NStringKey.ProcessorCommands_UpdateDeviceFirmwareCommand_Complete, BelridorEnum.GetValueString(this.CurrentCommandParameters.DeviceInfo.DeviceClassType), BelridorEnum.GetValueString(this.ErrorType));
        }

        /// <summary>
        /// Reads from the stored command parameters, so it throws if they were null.
        /// </summary>
        public DeviceInfo GetDeviceInfo()
        {
            return this.CurrentCommandParameters.DeviceInfo;
        }
    }
}
