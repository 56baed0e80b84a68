/*
 * Pairs a device firmware file's info with a NeedToUpdate flag.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class QSFirmwareUpdateInfo
    {
        private bool needToUpdate;
        private DeviceFirmwareInfo deviceFirmwareInfo;

        public QSFirmwareUpdateInfo(DeviceFirmwareInfo deviceFirmwareInfo, bool needToUpdate)
        {
            this.deviceFirmwareInfo = deviceFirmwareInfo;
            this.needToUpdate = needToUpdate;
        }

        public bool NeedToUpdate
        {
            get 
            {
                return this.needToUpdate;
            }

            // The setter only latches to true: assigning false is ignored, so once a caller sets
            // it to true it stays true.
            set 
            {
                if (value == true)
                {
                    this.needToUpdate = value;
                }
            }
        }

        public DeviceFirmwareInfo DeviceFirmwareInfo => this.deviceFirmwareInfo;

        public DeviceInfo DeviceInfo => this.DeviceFirmwareInfo.DeviceHardwareInformation;
    }
}
