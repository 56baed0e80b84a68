/*
 * Queues firmware update commands for devices on every link at once, one firmware file at a time.
 * Each link with update info for the file gets a single command. That command is addressed by
 * serial number in serial-number mode or when the link holds one device, and otherwise by a device
 * bitmap whose bits mark link addresses. The only way to get an instance is the lazily created
 * Instance singleton, which ResetFirmwareUpdater and Dispose clear so that the next access builds
 * a fresh updater. Every command in the process uses a 60-minute timeout.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region Using directives

    using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
    using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.RuntimeServerProxy;
    using System;

    #endregion

    /// <summary>
    /// Represents the Firmware Updater updating all QS device firmwares at once in all available systems.
    /// </summary>
    public class QSFirmwareUpdater : DeviceFirmwareUpdaterBase
    {
        #region Fields

        /// <summary>
        /// A static instance of this <see cref="QSFirmwareUpdater"/>.
        /// </summary>
        private static IFirmwareUpdater instance;

        /// <summary>
        /// Is this <see cref="QSFirmwareUpdater"/> Disposed or not.
        /// </summary>
        private bool isDisposed;

        internal bool oneLoopAtATime;

        /// <summary>
        /// The Command Timeout Interval used during the firmware update process, for all commands sent as a part of the process.
        /// </summary>
        private const int CommandTimeOutInterval = 3600000; // 3600000 Milliseconds  = 60 mins
        #endregion

        #region Constructors

        /// <summary>
        /// Private, so Instance is the only way to obtain this updater; the base constructor
        /// replaces the shared static state.
        /// </summary>
        private QSFirmwareUpdater()
            : base()
        { }

        #endregion

        #region Properties

        public static IFirmwareUpdater Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QSFirmwareUpdater();
                }
                return instance;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Prepares the list of update commands for links.
        /// </summary>
        /// <param name="firmwareFileName">File name of the firmware.</param>
        /// <param name="device">No of device.</param>
        internal override void PrepareListOfUpdateCommandsForLinks(String firmwareFileName, DomainDeviceBase device)
        {
            // Links without update info for this file are skipped.
            foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in linkFirmwareUpdateInfos.Values)
            {
                QSFirmwareUpdateInfo qsFirmwareUpdateInfo = linkFirmwareUpdateInfo.GetQSFirmwareUpdateInfo(firmwareFileName);

                if (qsFirmwareUpdateInfo != null)
                {
                    // The serial-number path needs a device; a null device in that mode falls
                    // through to the link-wide branches.
                    if (currentDeviceUpdateType == DeviceUpdateType.SingleDeviceBySerialNumber && device != null)
                    {
                        UpdateDeviceCommandParameters updateParams = new UpdateDeviceCommandParameters(qsFirmwareUpdateInfo, device.SerialNumber);
                        linkFirmwareUpdateInfo.AddUpdateFirmwareCommandToQueue(updateParams);
                    }
                    else
                    {
                        // A link with exactly one device is addressed by that device's serial
                        // number instead of a bitmap.
                        if (linkFirmwareUpdateInfo.QSDeviceToLinkAddress.Count == 1)
                        {
                            foreach (DomainDeviceBase d in linkFirmwareUpdateInfo.QSDeviceToLinkAddress.Keys)
                            {
                                linkFirmwareUpdateInfo.AddUpdateFirmwareCommandToQueue(new UpdateDeviceCommandParameters(qsFirmwareUpdateInfo, d.SerialNumber));
                            }
                        }
                        else
                        {
                            byte[] deviceBitmap = (byte[])DefaultDeviceBitmap.Clone();
                            foreach (DomainDeviceBase d in linkFirmwareUpdateInfo.QSDeviceToLinkAddress.Keys)
                            {
                                // Link addresses start at 1 while bit positions start at 0, so
                                // address 1 sets bit 0 of byte 0.
                                SetBitmap(deviceBitmap, (int)d.LinkNodeToCommunicationsMasterDevice.AddressOnLink.Value - 1);
                            }

                            UpdateDeviceCommandParameters updateParams = new UpdateDeviceCommandParameters(qsFirmwareUpdateInfo, deviceBitmap);
                            linkFirmwareUpdateInfo.AddUpdateFirmwareCommandToQueue(updateParams);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the command timeout interval.
        /// </summary>
        /// <returns>Command Timeout Interval</returns>
        protected override int GetCommandTimeoutInterval()
        {
            return CommandTimeOutInterval;
        }
        
        /// <summary>
        /// Sets the bitmap.
        /// </summary>
        /// <param name="deviceBitMap">The device bit map.</param>
        /// <param name="address">The address.</param>
        private void SetBitmap(byte[] deviceBitMap, int address)
        {
            // The byte index is address / 8 and the bit position is the remainder. For example,
            // address 9 gives byte 1, bit 1, so byte 1 is ORed with 2. Existing bits are kept, so
            // repeated calls accumulate devices. The address must be 0 to 511 for the 64-byte
            // bitmap, or the array access throws.
            int element = (int)Math.Floor((decimal)address / 8);
            int coordinate = address - element * 8;

            byte value = (byte)(deviceBitMap[element] | ((byte)Math.Pow(2, coordinate)));

            deviceBitMap[element] = value;
        }

        protected override void ResetFirmwareUpdater()
        {
            // Clearing the singleton first means the next Instance access constructs a new
            // updater, whose constructor reinitializes the shared state.
            instance = null;
            base.ResetFirmwareUpdater();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">If this object is being Disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Only the first call has any effect; later calls find isDisposed set and do nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    instance = null;
                }
                isDisposed = true;
            }
        }

        #endregion
    }
}
