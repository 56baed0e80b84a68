/*
 * Collects the devices of one device class on a link for firmware update, keyed by zero-based link
 * address. It marks verified devices in two equivalent 512-bit bitmaps, a BitArray and a 64-byte
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class QSDeviceClassFirmwareUpdateInfo
    {
        private DeviceFirmwareInfo deviceFirmwareInfo;

        private Dictionary<int, DomainDeviceBase> devices = new Dictionary<int, DomainDeviceBase>();

        private BitArray devicesBitmap = new BitArray(512, false);
        private byte[] devicesBitMapArray = new byte[64];

        public QSDeviceClassFirmwareUpdateInfo(DeviceFirmwareInfo deviceFirmwareInfo)
        {
            this.deviceFirmwareInfo = deviceFirmwareInfo;
        }

        public DeviceFirmwareInfo DeviceFirmwareInfo => this.deviceFirmwareInfo;

        public DeviceInfo DeviceInfo => this.DeviceFirmwareInfo.DeviceHardwareInformation;

        public Dictionary<int, DomainDeviceBase> Devices => this.devices;

        public BitArray DevicesBitMap => this.devicesBitmap;

        public byte[] DevicesBitMapArray => this.devicesBitMapArray;

        /// <summary>
        /// The address comes from the device's link node on its communications link. If several
        /// nodes match, the last one wins; devices with no matching node or no address are ignored.
        /// </summary>
        public void AddDevice(DomainDeviceBase device)
        {
            uint? address = null;

            Link deviceLink = device.LinkToCommunicationsMasterDevice;

            foreach (LinkNode linkNode in device.GetLinkNodes())
            {
                if (linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.Id == deviceLink.Id)
                {
                    address = (linkNode.AddressOnLink == null) ? (uint?)null : linkNode.AddressOnLink - 1;
                }
            }

            if (address != null)
            {
                int index = (int)address;

                // A second device at the same address is dropped; devices whose serial number is
                // not verified are still kept in Devices but left out of both bitmaps.
                if (!this.devices.ContainsKey(index))
                {
                    this.devices.Add(index, device);

                    if (device.SerialNumberState == SerialNumberState.Verified)
                    {
                        // An index above 511 makes this call throw ArgumentOutOfRangeException.
                        this.devicesBitmap.Set(index, true);
                        SetBitmap(devicesBitMapArray, index);
                    }
                }
            }
        }

        /// <summary>
        /// The byte index is address / 8 and the bit index is address % 8, least significant bit
        /// first: address 10 sets bit 2 of byte 1 by ORing in 4.
        /// </summary>
        private void SetBitmap(byte[] deviceBitMap, int address)
        {
            int byteIndex = (int)Math.Floor((decimal)address / 8);
            int bitIndex = address - (byteIndex * 8);

            byte currentByte = (byte)(deviceBitMap[byteIndex] | 
                (byte)Math.Pow(2, bitIndex));

            deviceBitMap[byteIndex] = currentByte;
        }
    }
}
