/*
 * Written here from the callers: TryEnterDeviceFirmwareUpgradeMode puts a link into device
 * firmware upgrade mode through EnterDeviceFirmwareUpgradeMode, which the updaters by device class and by
 * serial number override; the base sends the On command and records a failure, as ExitDeviceFirmwareUpgradeMode
 * sends Exit.
 */
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.DomainObjects
{
    abstract public partial class DeviceFirmwareUpdaterBase
    {
        protected virtual void EnterDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            MessageResult result = RuntimeDomainObjects.DataTransferCommand
                .CreateDeviceFirmwareUpgradeModeCommand(DeviceFirmwareUpgradeModeCommand.FirmwareUpgradeModeState.On, linkFirmwareUpdateInfo).Execute();

            if (result.Failed)
            {
                HandleFailedEnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo, result);
            }
        }
    }
}
