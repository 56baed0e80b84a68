/*
 * Builds the parameters of one update-device command: device info, the ASCII bytes of the firmware
 * file name on the processor, a 64-byte device bitmap and the update type. Three constructors
 * cover a whole device class from its collected info, a class with a caller-supplied bitmap, and a
 * single device chosen by serial number.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class UpdateDeviceCommandParameters
    {
        public int DeviceCount { get; private set; }

        public DeviceInfo DeviceInfo { get; private set; }

        public DeviceInfo DeviceInfoForFirmwareUpdate { get; private set; }

        public uint SerialNumber { get; private set; }

        public DeviceUpdateType QSDeviceUpdateType { get; private set; }

        public byte[] FirmwareFileName { get; private set; }

        public byte[] DeviceBitMap { get; private set; }

        public UpdateDeviceCommandParameters(QSDeviceClassFirmwareUpdateInfo info)
        {
            this.DeviceInfo = info.DeviceFirmwareInfo.DeviceHardwareInformation;
            // Encoding.ASCII replaces any non-ASCII character with '?'.
            this.FirmwareFileName = Encoding.ASCII.GetBytes(info.DeviceFirmwareInfo.OSFilenameOnProcessor);
            // The array is shared with the class info, so devices marked there later also appear
            // in this command's bitmap.
            this.DeviceBitMap = info.DevicesBitMapArray;
            this.QSDeviceUpdateType = DeviceUpdateType.DeviceClass;
            // Counts every collected device, including those left out of the bitmap because their
            // serial number was not verified.
            this.DeviceCount = info.Devices.Count;
            this.DeviceInfoForFirmwareUpdate = info.DeviceFirmwareInfo.DeviceInfoForFirmwareUpdate;
        }

        public UpdateDeviceCommandParameters(QSFirmwareUpdateInfo qsFirmwareUpdateInfo, byte[] deviceBitMap)
        {
            this.DeviceInfo = qsFirmwareUpdateInfo.DeviceInfo;
            this.FirmwareFileName = Encoding.ASCII.GetBytes(qsFirmwareUpdateInfo.DeviceFirmwareInfo.OSFilenameOnProcessor);
            // DeviceCount and SerialNumber stay zero for this overload.
            this.DeviceBitMap = deviceBitMap;
            this.QSDeviceUpdateType = DeviceUpdateType.DeviceClass;
            this.DeviceInfoForFirmwareUpdate = this.DeviceInfo;
        }

        public UpdateDeviceCommandParameters(QSFirmwareUpdateInfo qsFirmwareUpdateInfo, uint serialNumber)
        {
            this.DeviceInfo = qsFirmwareUpdateInfo.DeviceInfo;
            this.FirmwareFileName = Encoding.ASCII.GetBytes(qsFirmwareUpdateInfo.DeviceFirmwareInfo.OSFilenameOnProcessor);
            // An all-zero bitmap; the target device is given by SerialNumber instead.
            this.DeviceBitMap = new byte[64];
            this.QSDeviceUpdateType = DeviceUpdateType.SingleDeviceBySerialNumber;
            this.SerialNumber = serialNumber;
            this.DeviceInfoForFirmwareUpdate = this.DeviceInfo;
        }
    }
}
