/*
 * Updates firmware one device class at a time across all links. CompileSpecificInformation gathers
 * the classes by grouping each device under its link's per-class entry and recording each class
 * once in deviceInfos. StartFirmwareUpdate then walks those classes. For each one, it puts the
 * links that carry the class into device firmware upgrade mode, uploads the class's file to all
 * systems, queues one class-wide update command per link and runs the update. Links that entered
 * upgrade mode are remembered and taken out of it once, after the last class.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region Using Directives

    using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
    using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.RuntimeServerProxy;
    using System;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

    #endregion

    /// <summary>
    /// Represents the Firmware Updater that updates each firmware for all available devices of that firmware.
    /// </summary>
    public class QSFirmwareUpdaterByDeviceClass : DeviceFirmwareUpdaterBase
    {
        #region Fields
        /// <summary>
        /// A static instance of this <see cref="QSFirmwareUpdaterByDeviceClass"/>.
        /// </summary>
        private static IFirmwareUpdater instance;

        // All the link id's where the device firmware upgrade mode command is successfully sent.
        private List<UInt32> linkIdsForDeviceFirwareUpgradeMode;

        private bool isDisposed;

        #endregion

        #region Constructors
        /// <summary>
        /// Protected rather than private, which lets a derived class construct it; other callers
        /// get the updater through Instance.
        /// </summary>
        protected QSFirmwareUpdaterByDeviceClass()
            : base()
        {
            linkIdsForDeviceFirwareUpgradeMode = new List<uint>();
        }
        #endregion

        #region Properties
        public static IFirmwareUpdater Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QSFirmwareUpdaterByDeviceClass();
                }
                return instance;
            }
        }
        #endregion

        #region Methods

        internal override void PrepareListOfUpdateCommandsForLinks(String firmwareFileName, DomainDeviceBase device)
        {
            // This updater queues commands through the DeviceInfo overload; the file-name overload
            // always throws.
            throw new NotSupportedException();
        }

        protected override void StartFirmwareUpdate()
        {
            FirmwareFileUploader fileUploader = new FirmwareFileUploader(this);

            foreach (DeviceInfo deviceInfo in deviceInfos.Keys)
            {
                // Cancellation is checked only between device classes, and upgrade mode is still
                // exited after the loop ends.
                if (IsCancelRequested)
                    break;

                // Counters start from zero for each class, so devicesToUpdateCount counts only
                // this class's devices.
                ResetCounts();
                bool hasCommandsToSend = false;

                // NOTE: In QS Firmware Upgrade process, we need to ensure that the selected device is supported in all the systems associated to the project, before sending the firmware upgrade.

                foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in linkFirmwareUpdateInfos.Values)
                {
                    // A link is tried only if it carries this class and its previous command did
                    // not fail, so a failure on an earlier class keeps the link out of later ones.
                    if (linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo) == null || IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                    {
                        continue;
                    }

                    TryEnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo);

                    // Checking again after the attempt tells whether this link actually entered
                    // upgrade mode.
                    if (!IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                    {
                        hasCommandsToSend = true;
                    }
                }

                // If no link entered upgrade mode, there is nothing to upload or update for this
                // class.
                if (!hasCommandsToSend)
                {
                    continue;
                }

                string deviceUpgradeModeCommandFileName = deviceInfos[deviceInfo].OSFilenameOnProcessor;
                // Processor file names longer than 24 characters are rejected before any upload.
                // The class is skipped with an InvalidOSFileNameLength failure and the loop moves
                // on to the next class.
                if (deviceUpgradeModeCommandFileName.Length > 24)
                {
                    RaiseFirmwareUpdateFailedEvent(stringManager.GetString(I18NStringKey.SIConnectionErrorInvalidDeviceUpdateFileNameLength), UpdateDeviceFirmwareErrorType.InvalidOSFileNameLength);
                    continue;
                }

                try
                {
                    fileUploader.UploadFileToAllSystems(deviceUpgradeModeCommandFileName, true);
                }
                catch (BelridorTransferException e)
                {
                    // Only the links that were eligible for this class are marked with an upload
                    // failure.
                    foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in linkFirmwareUpdateInfos.Values)
                    {
                        if (linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo) != null && !IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                        {
                            linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.UploadFirmwareFileFailed;
                        }
                    }
                    RaiseFirmwareUpdateFailedEvent(e.Message, UpdateDeviceFirmwareErrorType.FileUploadFailed);
                    continue;
                }

                // Commands are queued only after the upload succeeded for this class.
                PrepareListOfUpdateCommandsForLinks(deviceInfo);

                // Subscribe to Activity Monitoring Server monitoring-device activity messages and send update firmware commands.
                RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer().Subscribe(MonitorClient.GetInstance);

                UpdateFirmwareOnDevices();
            }
            // Runs even when the loop ends through cancellation or skipped classes, so every link
            // that entered upgrade mode is taken out of it.
            ExitDeviceFirmwareUpgradeMode();
        }

        protected override void EnterDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            MessageResult result = DataTransferCommand.CreateDeviceFirmwareUpgradeModeCommand(DeviceFirmwareUpgradeModeCommand.FirmwareUpgradeModeState.On, linkFirmwareUpdateInfo).Execute();

            if (result.Failed)
            {
                HandleFailedEnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo, result);
            }
            else
            {
                // A link can enter upgrade mode once per device class, but its id is stored once,
                // so it is exited only once.
                if (!linkIdsForDeviceFirwareUpgradeMode.Contains(linkFirmwareUpdateInfo.Link.Id))
                {
                    linkIdsForDeviceFirwareUpgradeMode.Add(linkFirmwareUpdateInfo.Link.Id);
                }
            }
        }

        /// <summary>
        /// Exit the link from device firmware upgrade mode.
        /// </summary>
        private void ExitDeviceFirmwareUpgradeMode()
        {
            // Reverse works in place, so links leave upgrade mode in the reverse of the order they
            // entered it. The list is then cleared so the next run starts empty.
            linkIdsForDeviceFirwareUpgradeMode.Reverse();
            linkIdsForDeviceFirwareUpgradeMode.ForEach(delegate(uint linkId)
            {
                ExitDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfos[linkId]);
            });
            linkIdsForDeviceFirwareUpgradeMode.Clear();
        }

        /// <summary>
        /// Prepares the list of update commands to the links.
        /// </summary>
        /// <param name="deviceInfo">Device information</param>
        internal void PrepareListOfUpdateCommandsForLinks(DeviceInfo deviceInfo)
        {
            foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in linkFirmwareUpdateInfos.Values)
            {
                // Per-link counts are reset on every link, including the failed links skipped just
                // below.
                linkFirmwareUpdateInfo.ResetCounts();

                if (IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                    continue;

                QSDeviceClassFirmwareUpdateInfo qsDeviceClassFirmwareUpdateInfo = linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo);
                if (qsDeviceClassFirmwareUpdateInfo != null)
                {
                    UpdateDeviceCommandParameters updateParams = new UpdateDeviceCommandParameters(qsDeviceClassFirmwareUpdateInfo);
                    linkFirmwareUpdateInfo.AddUpdateFirmwareCommandToQueue(updateParams);
                    // The count sums devices over all links; a class with 3 devices on one link
                    // and 5 on another gives 8.
                    devicesToUpdateCount = devicesToUpdateCount + qsDeviceClassFirmwareUpdateInfo.Devices.Count;
                }
            }
        }

        /// <summary>
        /// To categorize the firmware update information specific to QS Firmware update.
        /// </summary>
        /// <param name="device"></param>
        protected override void CompileSpecificInformation(DomainDeviceBase device)
        {
            // The base handling runs first, and the per-class grouping below adds to it.
            base.CompileSpecificInformation(device);

            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = GetLinkFirmwareUpdateInfo(device);

            if (linkFirmwareUpdateInfo != null)
            {
                DeviceFirmwareInfo deviceFirmwareInfo = GetDeviceFirmwareInfoForDevice(device);

                if (deviceFirmwareInfo != null)
                {
                    // The device joins the per-class entry returned for its firmware info on its
                    // link.
                    linkFirmwareUpdateInfo.AddQSDeviceClassFirmwareUpdateInfo(deviceFirmwareInfo).AddDevice(device);

                    // deviceInfos is keyed by hardware information, so each device class appears
                    // once however many devices share it.
                    if (!deviceInfos.ContainsKey(deviceFirmwareInfo.DeviceHardwareInformation))
                    {
                        deviceInfos.Add(deviceFirmwareInfo.DeviceHardwareInformation, deviceFirmwareInfo);
                    }
                }
            }
            else
            {
                // A device with no link info is listed as not updated, and only once. A device
                // that has link info but no firmware info is left out of both lists.
                if (!DevicesNotUpdated.Contains(device))
                {
                    DevicesNotUpdated.Add(device);
                }
            }
        }

        /// <summary>
        /// Finds the <see cref="DeviceFirmwareInfo"/> for the abstracted <paramref name="device"/>.
        /// </summary>
        /// <param name="device">Domain Device Base</param>
        /// <returns>Device Firmware Information</returns>
        protected virtual DeviceFirmwareInfo GetDeviceFirmwareInfoForDevice(DomainDeviceBase device)
        {
            // Support top-level QS Device with only one firmware file
            if (device.RuntimeDomainObject is ControlStationDeviceRuntimeDomainObject && ((ControlStationDeviceRuntimeDomainObject)device.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo != null)
                return ((ControlStationDeviceRuntimeDomainObject)device.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo[0];

            // Enclosures also take only the first entry of their firmware list.
            if (device.RuntimeDomainObject is EnclosureDeviceRuntimeDomainObject)
                return ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo[0];

            // Any other device type gets null, which CompileSpecificInformation treats as having
            // no firmware to group.
            return null;
        }

        protected override void ResetFirmwareUpdater()
        {
            // Clearing the singleton first means the next Instance access builds a fresh updater
            // with an empty link-id list.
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
