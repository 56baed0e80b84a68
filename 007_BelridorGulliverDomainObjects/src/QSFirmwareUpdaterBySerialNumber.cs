/*
 * Updates firmware on a single device, chosen by serial number, one firmware file at a time. The
 * constructor switches the update type to serial-number mode. StartFirmwareUpdate takes the file
 * list of the first system id. For each file, it enters upgrade mode on the device's link, uploads
 * the file, queues one command addressed by the device's serial number and runs the update. The
 * link leaves upgrade mode once, after all files.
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
    using Belridor.Gulliver.RuntimeServerProxy;
    using System;
    using System.Linq;

    #endregion

    /// <summary>
    /// Represents the Firmware Updater updating firmwares for a particular device's serial number per firmware upload.
    /// </summary>
    public class QSFirmwareUpdaterBySerialNumber : DeviceFirmwareUpdaterBase
    {
        #region Fields

        /// <summary>
        /// A static instance of this <see cref="QSFirmwareUpdaterBySerialNumber"/>.
        /// </summary>
        private static IFirmwareUpdater instance;

        private bool isDisposed;
        #endregion

        #region Constructors

        protected QSFirmwareUpdaterBySerialNumber()
            : base()
        {
            // Every command this updater builds is addressed to one device by serial number.
            currentDeviceUpdateType = DeviceUpdateType.SingleDeviceBySerialNumber;
        }

        #endregion

        #region Properties

        public static IFirmwareUpdater Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QSFirmwareUpdaterBySerialNumber();
                }
                return instance;
            }
        }

        #endregion

        #region Methods

        internal override void PrepareListOfUpdateCommandsForLinks(String firmwareFileName, DomainDeviceBase device)
        {
            // Only the device's own link receives a command, and only if that link has update info
            // for the file.
            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = GetLinkFirmwareUpdateInfo(device);
            QSFirmwareUpdateInfo qsFirmwareUpdateInfo = linkFirmwareUpdateInfo.GetQSFirmwareUpdateInfo(firmwareFileName);

            if (qsFirmwareUpdateInfo != null)
            {
                UpdateDeviceCommandParameters updateParams = new UpdateDeviceCommandParameters(qsFirmwareUpdateInfo, device.SerialNumber);
                linkFirmwareUpdateInfo.AddUpdateFirmwareCommandToQueue(updateParams);
            }
        }

        protected override void StartFirmwareUpdate(DomainDeviceBase device)
        {
            FirmwareFileUploader fileUploader = new FirmwareFileUploader(this);
            // The session id below comes from First(), which throws InvalidOperationException if
            // SystemIdToFileNames is empty. Only the first system's file list is used.
            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = GetLinkFirmwareUpdateInfo(device);

            // Since all sessions of a device would be of the same TypeID
            uint sessionId = SystemIdToFileNames.First().Key;
            foreach (String firmwareFile in SystemIdToFileNames[sessionId])
            {
                // A file is uploaded only when the link entered upgrade mode for it, and commands
                // are queued only after the upload reports success; otherwise the next file is
                // tried.
                if (TryEnterDeviceFirmwareUpgradeMode(firmwareFile, linkFirmwareUpdateInfo))
                {
                    if (UploadFirmwareFile(fileUploader, sessionId, firmwareFile))
                    {
                        PrepareListOfUpdateCommandsForLinks(firmwareFile, device);
                        // Subscribe to Activity Monitoring Server monitoring-device activity messages and send update firmware commands.
                        RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer().Subscribe(MonitorClient.GetInstance);

                        UpdateFirmwareOnDevices();
                    }
                }
            }
            // Runs once after all files, whether or not any of them succeeded.
            ExitDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo);
        }


        /// <summary>
        /// Returns true only when three things hold: the link has update info for this file, its
        /// last command had not failed, and it still has not failed after the entry attempt. A
        /// failure therefore keeps the link excluded for the remaining files.
        /// </summary>
        private bool TryEnterDeviceFirmwareUpgradeMode(String firmwareFileName, LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            bool linkSelected = false;

            if (linkFirmwareUpdateInfo.GetQSFirmwareUpdateInfo(firmwareFileName) != null && !IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
            {
                TryEnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo);

                if (!IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                {
                    linkSelected = true;
                }
            }

            return linkSelected;
        }

        /// <summary>
        /// Unlike the by-class updater, entered links are not recorded here, because
        /// StartFirmwareUpdate exits its single link directly.
        /// </summary>
        protected override void EnterDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            MessageResult result = DataTransferCommand.CreateDeviceFirmwareUpgradeModeCommand(Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceFirmwareUpgradeModeCommand.FirmwareUpgradeModeState.On, linkFirmwareUpdateInfo).Execute();

            if (result.Failed)
            {
                HandleFailedEnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo, result);
            }
        }

        protected override void ResetFirmwareUpdater()
        {
            // Clearing the singleton first means the next Instance access builds a fresh updater
            // in serial-number mode.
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
