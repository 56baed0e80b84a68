/*
 * Drives one blocking firmware-update run. UpdateDeviceFirmware first walks every device to build
 * per-link records, per-system file lists and file bytes. It then uploads each file and, for each
 * one, builds the link command lists and starts every link. Each link moves forward one command at
 * a time as ProcessEvent receives success or failure reports, while a progress notifier and a
 * timeout crawler poll the shared per-link records on timers. Every path that ends a link goes
 * through FinalizeUpdateProcessOnLink, which signals that link's reset event;
 * UpdateFirmwareOnDevices waits on all of them before the run is reset.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using UpdateDeviceFirmwareErrorType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    abstract public partial class DeviceFirmwareUpdaterBase : FirmwareUpdaterBase, IFirmwareUpdater
    {
        /// <summary>
        /// Upper bound on a processor-side firmware file name; UploadFirmwareFile rejects a
        /// 25-character name before any transfer is attempted.
        /// </summary>
        protected const uint FirmwareFileNameMaxLength = 24;
        /// <summary>
        /// Default per-command silence limit in milliseconds, handed to the timeout crawler through
        /// the overridable GetCommandTimeoutInterval.
        /// </summary>
        const int CommandTimeoutInterval = 240000; // 4 minutes for each command
        /// <summary>
        /// Per-link update state keyed by link id. It is filled during compilation, read by both
        /// timers, and set to null by ResetFirmwareUpdater, after which FinalizeUpdateProcessOnLink
        /// ignores late calls.
        /// </summary>
        internal Dictionary<uint, LinkFirmwareUpdateInfo> linkFirmwareUpdateInfos;
        /// <summary>
        /// Devices that cannot be updated; a single entry here makes UpdateDeviceFirmware abandon
        /// the whole run with a files-not-ready failure instead of updating the rest.
        /// </summary>
        internal List<DomainDeviceBase> DevicesNotUpdated { get; private set; }
        /// <summary>
        /// Starts in the device-class mode and is switched only when exactly one device is updated
        /// by serial number.
        /// </summary>
        internal DeviceUpdateType currentDeviceUpdateType = DeviceUpdateType.DeviceClass;
        /// <summary>
        /// Cancellation flag, read before each command on a link and after each link is started,
        /// and cleared again by ResetFirmwareUpdater.
        /// </summary>
        protected bool isCancelRequested;
        protected Dictionary<DeviceInfo, DeviceFirmwareInfo> deviceInfos = new Dictionary<DeviceInfo, DeviceFirmwareInfo>();
        /// <summary>
        /// Hands out the updater's own dictionary instance, so callers see and change the same map.
        /// </summary>
        public Dictionary<DeviceInfo, DeviceFirmwareInfo> DeviceInfos
        {
            get { return this.deviceInfos; }
        }

        protected bool IsCancelRequested
        {
            get { return this.isCancelRequested; }
            set { this.isCancelRequested = value; }
        }

        /// <summary>
        /// Allocates the per-run collections and zeroes the counters. The progress queue is the
        /// base class's shared static queue, so constructing any updater replaces the queue that
        /// every updater reads from.
        /// </summary>
        protected DeviceFirmwareUpdaterBase()
        {
            this.linkFirmwareUpdateInfos = new Dictionary<uint, LinkFirmwareUpdateInfo>();
            filenameOnProcessorToWindowsFilename = new Dictionary<string, string>();
            this.DevicesNotUpdated = new List<DomainDeviceBase>();
            this.devicesToUpdateCount = 0;
            progressInfoQueue = new ReaderWriterQueue<ProgressInfo>();
            this.commandsToSendCount = 0;
            this.commandsFinishedCount = 0;
        }

        /// <summary>
        /// Runs the whole update on the calling thread and returns only after every started link
        /// has been finalized, results reported and state reset. A call while a run is already in
        /// progress is ignored without error; a null or empty list throws before any state changes.
        /// </summary>
        public void UpdateDeviceFirmware(List<DomainDeviceBase> devices, bool updateBySerialNumber)
        {
            if (!this.firmwareUpdateInProgress)
            {
                if (devices == null)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.FirmwareUpdateDeviceListNull);
                }
                else if (devices.Count == 0)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.FirmwareUpdateDeviceListEmpty);
                }

                // Denominator for the device count in progress reports.
                this.devicesToUpdateCount = devices.Count;
                this.firmwareUpdateInProgress = true;
                try
                {

                // Puts the device command server into its start state; this pairs with the
                // shutdown sent from ResetFirmwareUpdater.
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().BeginOperation(ServerStatus.StartInProgress);

                // Process input to compile info needed for firmware update.
                this.CompileInformation(devices);

                // Per-device and per-link file logging is set up only for the QS device-class
                // updater and only when configuration enables it; it is finalized after the
                // completion event below.
                if (GulliverConfiguration.Instance.LogDeviceFirmwareUpdate &&
                    this is QSFirmwareUpdaterByDeviceClass)
                {
                    // For logging firmware update on QS; initialize logging both per device and per link
                    DeviceFirmwareUpdaterLog.Instance.InitializeLogging(this.linkFirmwareUpdateInfos);
                }

                // Updates proceed only when every device was usable and at least one firmware file
                // was found. For example, three devices with one processor among them give a
                // failure event and no commands at all.
                if (this.DevicesNotUpdated.Count == 0 && systemIdToFileNames.Count != 0)
                {
                    // Serial-number mode needs both the flag and exactly one device; two devices
                    // with the flag set still take the all-processors path with no target device.
                    if (updateBySerialNumber == false || devices.Count > 1)
                    {
                        // Do process on all selected processors.
                        this.StartFirmwareUpdate();
                    }
                    // This is single device update by serial number option
                    else if (devices.Count == 1)
                    {
                        this.currentDeviceUpdateType = DeviceUpdateType.SingleDeviceBySerialNumber;
                        // Do process on controlling processor of selected single device.
                        this.StartFirmwareUpdate(devices[0]);
                    }
                }
                else
                {
                    // Covers both an unusable device and a run in which no firmware file was
                    // registered.
                    this.RaiseFirmwareUpdateFailedEvent(stringManager.GetString(I18NStringKey.FirmwareUpdateFilesNotReady), UpdateDeviceFirmwareErrorType.FirmwareFileNotReady);
                }

                }
                finally
                {
                    // Reset runs on success and failure alike and before the completion event, so
                    // listeners receive completion after the counters and link state have been
                    // cleared.
                    this.ResetFirmwareUpdater();
                }
                this.RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.ReadyForNextDeviceType);
                if (GulliverConfiguration.Instance.LogDeviceFirmwareUpdate &&
                    this is QSFirmwareUpdaterByDeviceClass)
                {
                    DeviceFirmwareUpdaterLog.Instance.FinalizeLogging();
                }
            }
        }

        /// <summary>
        /// Handles one runtime activity report for a link while UpdateDeviceFirmware is blocked
        /// waiting. The link's writer lock is held for the whole handling, including sending the
        /// next command, so the timers never read a half-updated link.
        /// </summary>
        public void ProcessEvent(ActivityValue activityValue)
        {
            if (activityValue == null || activityValue.ActivityIdentifier == null)
            {
                // Activity value is null - which is not expected, but we should not be processing it. Lets return.
                Log.LogInformation("QS Firmware Update: No Activity");

                return;
            }

            if (!this.firmwareUpdateInProgress)
            {
                // We are not in the process of updating any devices. Lets return.
                Log.LogInformation("QS Firmware Update: No Activity");

                return;
            }

            // The activity's object id is the key into linkFirmwareUpdateInfos; reports for links
            // outside this run are dropped.
            uint linkId = activityValue.ActivityIdentifier.ObjectId;

            Log.LogInformation("QS Firmware Update: ProcessEvent, LinkID: {LinkId}", linkId);

            if (this.linkFirmwareUpdateInfos.ContainsKey(linkId))
            {
                LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = this.linkFirmwareUpdateInfos[linkId];

                // The writer lock is taken without a timeout; the timer callbacks use bounded
                // reader waits instead and skip or give up when it is busy.
                linkFirmwareUpdateInfo.ReaderWriterLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    // Any report refreshes the timestamp the timeout crawler compares against,
                    // restarting this link's command timeout.
                    linkFirmwareUpdateInfo.LastUpdateRecievedTime = DateTime.Now;

                    // Captured before branching so the success path compares against the command
                    // that was actually in flight.
                    UpdateDeviceCommandParameters updateDeviceCommandParameters = linkFirmwareUpdateInfo.CurrentCommandParameters;

                    Log.LogInformation("QS Firmware Update: ProcessEvent, ActivityType: {ActivityType}", activityValue.ActivityIdentifier.ActivityType);

                    switch (activityValue.ActivityIdentifier.ActivityType)
                    {
                        case ActivityType.UpdateDeviceFirmwareReportFailed:
                            {
                                // Bit n stands for position n of the command's device bitmap;
                                // UpdateProgressInfo uses the same positions to look up QS
                                // device-class devices.
                                BitArray failedDevices = new BitArray((Byte[])activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.FirmwareUpdateFailedBitMap));
                                UpdateDeviceFirmwareErrorType errorType = (UpdateDeviceFirmwareErrorType)activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.UpdateDeviceFirmwareErrorType);

                                switch (errorType)
                                {
                                    // The first three error types end the link: the devices are
                                    // reported failed, a failure event names the link's
                                    // communication path, and the link is finalized with a
                                    // matching stopped status.
                                    case UpdateDeviceFirmwareErrorType.NoDevicesFoundOnLink:
                                        {
                                            this.UpdateProgressInfo(linkFirmwareUpdateInfo, failedDevices,
                                                FirmwareOperationStatus.Failed,
                                                UpdateDeviceFirmwareErrorType.NoDevicesFoundOnLink);

                                            this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().
                                                GetString(I18NStringKey.FirmwareUpdateFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                                                errorType, failedDevices, linkId);

                                            this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.CommandsStoppedAsNoDevicesWereFound);

                                        }
                                        break;

                                    case UpdateDeviceFirmwareErrorType.LinkFamilyTimedOut:
                                        {
                                            this.UpdateProgressInfo(linkFirmwareUpdateInfo, failedDevices,
                                                FirmwareOperationStatus.Failed,
                                                UpdateDeviceFirmwareErrorType.LinkFamilyTimedOut);

                                            this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().
                                                GetString(I18NStringKey.FirmwareUpdateFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                                                errorType, failedDevices, linkId);

                                            this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.CommandsStoppedAsDeviceFamilyTimedOut);

                                        }
                                        break;

                                    case UpdateDeviceFirmwareErrorType.LastCommandFailedWithUnknownError:
                                        {
                                            this.UpdateProgressInfo(linkFirmwareUpdateInfo, failedDevices,
                                                FirmwareOperationStatus.Failed,
                                                UpdateDeviceFirmwareErrorType.LastCommandFailedWithUnknownError);

                                            this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().
                                                GetString(I18NStringKey.FirmwareUpdateFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                                                errorType, failedDevices, linkId);

                                            this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.CommandsStoppedAsLastCommandFailedWithUnknownError);

                                        }
                                        break;

                                    // These two types stop nothing here; only the common failure
                                    // logging after the switch applies to them.
                                    case UpdateDeviceFirmwareErrorType.NoUpdatesAllowedAsLastCommandTimedOut:
                                        break;

                                    case UpdateDeviceFirmwareErrorType.FirmwareFileNotReady:
                                        break;

                                    // An interrupted command is reported as a failed overall step,
                                    // but the link is not finalized, so it stays open until a
                                    // later report or the timeout crawler ends it.
                                    case UpdateDeviceFirmwareErrorType.DeviceCommandInterrupted:
                                        {
                                            this.RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.FirmwareUpdateFailed,
                                                failedDevices, linkId);
                                        }
                                        break;

                                    case UpdateDeviceFirmwareErrorType.UpdateTimedOut:
                                        // A processor-reported timeout uses the enum's value
                                        // string as the message and leaves the link open.
                                        this.RaiseFirmwareUpdateFailedEvent(BelridorEnum.GetValueString(errorType), errorType, failedDevices, linkId);

                                        break;
                                }

                                // Log the Failure details for all Failure Errors not already logged by the link-ending cases above
                                if (errorType != UpdateDeviceFirmwareErrorType.NoDevicesFoundOnLink &&
                                    errorType != UpdateDeviceFirmwareErrorType.LinkFamilyTimedOut &&
                                    errorType != UpdateDeviceFirmwareErrorType.LastCommandFailedWithUnknownError)
                                this.UpdateProgressInfo(linkFirmwareUpdateInfo, failedDevices,
                                    FirmwareOperationStatus.Failed, errorType);
                            }
                            break;

                        case ActivityType.UpdateDeviceFirmwareReportSucceeded:
                            {
                                BitArray failedDevices = new BitArray((Byte[])activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.FirmwareUpdateFailedBitMap));
                                BitArray succeededDevices = new BitArray((Byte[])activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.FirmwareUpdateSucceededBitMap));
                                ushort tempUpgradeStatus = (ushort)activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.FirmwareUpgradeStatus);
                                ushort tempRunningVersion = (ushort)activityValue.GetParameterValue(
                                    ParameterTypeInActivityParametersDictionary.RunningVersion);

                                bool isConfigurationMismatch = false;

                                this.UpdateProgressInfo(linkFirmwareUpdateInfo, succeededDevices, FirmwareOperationStatus.Completed,
                                    UpdateDeviceFirmwareErrorType.UpdateCommandSucceeded);

                                // Copy of the in-flight command's device bitmap, the reference for
                                // the mismatch check below.
                                BitArray alreadyUpdatedDeviceBitMap = new BitArray(updateDeviceCommandParameters.DeviceBitMap);

                                // devicesInProgress ends up as (succeeded OR failed) XOR command
                                // bitmap. A bit set there that is also set in the command bitmap
                                // is a commanded device that was reported neither way. Example:
                                // command 0111, succeeded 0011, failed 0000 gives a union of 0011
                                // and an XOR of 0100; bit 2 is also in the command, so the
                                // configuration is treated as mismatched.
                                BitArray devicesInProgress = succeededDevices.Or(failedDevices);

                                devicesInProgress = devicesInProgress.Xor(alreadyUpdatedDeviceBitMap);

                                // Stops at the first such device, because one unreported commanded
                                // device is enough.
                                for (int deviceCount = 0; deviceCount < devicesInProgress.Count; deviceCount++)
                                {
                                    if (devicesInProgress[deviceCount] == true && alreadyUpdatedDeviceBitMap[deviceCount] == true)
                                    {
                                        isConfigurationMismatch = true;
                                        break;
                                    }
                                }

                                // On non-QS link types every bit left in devicesInProgress is
                                // reported as a generic failure on each success; on QS link types
                                // this happens only when a mismatch was found.
                                if (linkFirmwareUpdateInfo.Link.LinkInfo.LinkType.IsProcessorQSLinkType() == false ||
                                    (linkFirmwareUpdateInfo.Link.LinkInfo.LinkType.IsProcessorQSLinkType() == true && isConfigurationMismatch == true))
                                {
                                    // In the event of some devices from an earlier configuration acknowledging
                                    // a firmware update

                                    this.UpdateProgressInfo(linkFirmwareUpdateInfo, devicesInProgress,
                                        FirmwareOperationStatus.Failed,
                                        UpdateDeviceFirmwareErrorType.GenericFailure);

                                }

                                // A mismatch ends the link as an unknown-error stop; otherwise the
                                // command counts as done and the next one is sent.
                                if (isConfigurationMismatch == true)
                                {
                                    this.UpdateProgressInfo(linkFirmwareUpdateInfo, failedDevices,
                                        FirmwareOperationStatus.Failed,
                                        UpdateDeviceFirmwareErrorType.GenericFailure);
                                    this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpdateFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                                           UpdateDeviceFirmwareErrorType.GenericFailure, failedDevices, linkFirmwareUpdateInfo.Link.Id);

                                    this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.CommandsStoppedAsLastCommandFailedWithUnknownError);

                                }
                                else
                                {
                                    // DeviceCountOfLastCommandSent feeds the device total. Setting
                                    // FinishedCommandsCount to SentCommandsCount drops any
                                    // fractional progress; for example, 2.4 with 3 sent becomes 3.
                                    linkFirmwareUpdateInfo.UpdateDoneDeviceCount += linkFirmwareUpdateInfo.DeviceCountOfLastCommandSent;
                                    linkFirmwareUpdateInfo.FinishedCommandsCount = linkFirmwareUpdateInfo.SentCommandsCount;

                                    // Sent while the writer lock is still held; if no command
                                    // remains, this call finalizes the link instead.
                                    this.SendCommandOnLink(linkId);
                                }
                            }
                            break;
                    }
                }
                finally
                {
                    linkFirmwareUpdateInfo.ReaderWriterLock.ReleaseLock();
                }
            }
        }

        /// <summary>
        /// Emits the information-gathering step, then compiles each device in list order, which
        /// also fixes the order of file names per system.
        /// </summary>
        internal void CompileInformation(List<DomainDeviceBase> devices)
        {
            this.RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.CompilingInformationAboutDevices);
            foreach (DomainDeviceBase device in devices)
            {
                this.CompileInformationForDevice(device);
            }
        }

        /// <summary>
        /// Implemented by each updater to queue the update commands for one firmware file. The
        /// device is null in the all-processors mode and is the chosen device in serial-number
        /// mode.
        /// </summary>
        internal abstract void PrepareListOfUpdateCommandsForLinks(string firmwareFileName, DomainDeviceBase device);

        virtual protected void StartFirmwareUpdate()
        {
            this.StartFirmwareUpdate(null);
        }

        /// <summary>
        /// Uploads each file for each processor system. After each successful upload it prepares
        /// the commands and runs a full blocking update pass for that file, so files are processed
        /// one after another. A failed upload raises its own failure and skips only that file.
        /// </summary>
        virtual protected void StartFirmwareUpdate(DomainDeviceBase device)
        {
            FirmwareFileUploader uploader = new FirmwareFileUploader(this);
            foreach (uint systemId in this.SystemIdToFileNames.Keys)
            {
                foreach (string firmwareFileName in this.SystemIdToFileNames[systemId])
                {
                    if (this.UploadFirmwareFile(uploader, systemId, firmwareFileName))
                    {
                        this.PrepareListOfUpdateCommandsForLinks(firmwareFileName, device);
                        
                        // Subscribes the monitor client to the activity server before the pass
                        // starts; this repeats for every uploaded file.
                        var activity_server = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer();
                        activity_server.Subscribe(MonitorClient.GetInstance);

                        this.UpdateFirmwareOnDevices();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the record for the link that the device's node on its controlling processor is
        /// assigned to, creating it the first time. Returns null when the device has no link node
        /// or its node has no link, which CompileInformationForDevice treats as not updatable.
        /// </summary>
        virtual protected LinkFirmwareUpdateInfo GetLinkFirmwareUpdateInfo(DomainDeviceBase device)
        {
            LinkNode linkNode = device.LinkNodeOnControllingProcessor;
            if (linkNode != null)
            {
                Link link = linkNode.LinkAssignedTo;
                if (link != null)
                {
                    LinkFirmwareUpdateInfo result;

                    if (!this.linkFirmwareUpdateInfos.ContainsKey(link.Id))
                    {
                        // The node's parent is taken as the processor; its system id keys the
                        // upload lists.
                        Processor processor = linkNode.BelridorParent as Processor;
                        uint systemId = processor.ProcessorSystemAssignedTo.Id;

                        // Node numbers are one-based and are stored zero-based, so node number 1
                        // becomes byte 0.
                        result = new LinkFirmwareUpdateInfo(link, systemId, processor, (Byte)(linkNode.LinkNodeInfo.LinkNodeInfoNumber - 1));

                        this.linkFirmwareUpdateInfos.Add(link.Id, result);
                    }
                    else
                    {
                        result = this.linkFirmwareUpdateInfos[link.Id];
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Hook run for each usable firmware entry of a device, after its file bytes are loaded;
        /// empty by default.
        /// </summary>
        virtual protected void CompileSpecificInformation(DomainDeviceBase device)
        {
        }

        /// <summary>
        /// Sends the first command on every link that has commands, then blocks until each started
        /// link signals its reset event. Both timers run only during this pass.
        /// </summary>
        protected void UpdateFirmwareOnDevices()
        {
            this.RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.UpdatingDevicesWithUploadedFirmwareFiles);

            // Adds to the run total rather than replacing it; the progress notifier divides by
            // this sum when computing the percentage.
            foreach (LinkFirmwareUpdateInfo linkInfo in this.linkFirmwareUpdateInfos.Values)
            {
                this.commandsToSendCount += linkInfo.CommandCount;
            }

            FirmwareUpdateProgressNotifier progressNotifier = new FirmwareUpdateProgressNotifier(this);
            progressNotifier.StartCrawler();

            TimedOutCommandsCrawler timedOutCommandsCrawler = new TimedOutCommandsCrawler(this);
            // Taken from the overridable getter, so subclasses can change the silence limit.
            timedOutCommandsCrawler.CommandTimeOutInterval = GetCommandTimeoutInterval();
            timedOutCommandsCrawler.StartCrawler();

            // A fresh event set is made for each pass; only links given an event here can be
            // finalized by FinalizeUpdateProcessOnLink.
            manualResetEvents = new Dictionary<uint, ManualResetEvent>();
            manualResetEventsList = new List<ManualResetEvent>();

            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = null;

            foreach (uint linkId in this.linkFirmwareUpdateInfos.Keys)
            {
                linkFirmwareUpdateInfo = this.linkFirmwareUpdateInfos[linkId];
                // Links without commands get no event and are neither started nor waited on.
                if (linkFirmwareUpdateInfo.CommandCount > 0)
                {
                    // Created unsignalled; only FinalizeUpdateProcessOnLink sets it.
                    ManualResetEvent AllCommandsHaveBeenSentFromLinkEvent = new ManualResetEvent(false);
                    manualResetEvents.Add(linkId, AllCommandsHaveBeenSentFromLinkEvent);
                    manualResetEventsList.Add(AllCommandsHaveBeenSentFromLinkEvent);

                    // Lets send the first command to this link.
                    this.SendCommandsForLink(linkId);

                    // Updaters other than the QS device-class one stop starting further links once
                    // a link has ended in a failure status. Links already started are still waited
                    // on, because their events are already in the list.
                    if (this is QSFirmwareUpdaterByDeviceClass == false &&
                        this.IsLastCommandFailedOnLink(linkFirmwareUpdateInfo))
                    {
                        break;
                    }
                    // Check for user cancel request after upload on link
                    if (this.IsCancelRequested == true)
                    {
                        // Links already started end at their next SendCommandOnLink call, which
                        // sees the flag.
                        break;
                    }


                }
            }

            //Wait until manual reset event objects are signalled for all links
            WaitHandle[] waitArray = manualResetEventsList.ToArray();

            // Blocks until every started link is finalized, whether by success, failure report,
            // cancel or timeout; the timers are stopped only after this.
            WaitHandle.WaitAll(waitArray);
            progressNotifier.StopCrawler();
            timedOutCommandsCrawler.StopCrawler();
        }

        /// <summary>
        /// Subclasses override this to change the value given to the timeout crawler; the base
        /// value is 240000 ms.
        /// </summary>
        virtual protected int GetCommandTimeoutInterval()
        {
            return CommandTimeoutInterval;
        }

        /// <summary>
        /// True for statuses that end a link because of a failure. Timed-out and cancelled links
        /// are not in this set, so they do not stop further links from being started.
        /// </summary>
        protected bool IsLastCommandFailedOnLink(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            if (linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.CommandsStoppedAsLastCommandFailedWithUnknownError ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.CommandsStoppedAsDeviceFamilyTimedOut ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.CommandsStoppedAsNoDevicesWereFound ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.SetUpgradeModeFailed ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.UpdateAlreadyStartedOnLink ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.DatabaseDownloadingProgressOnLink ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.UploadFirmwareFileFailed ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.UpdateNeedsGuiRestartForLink)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the counters, drops the link map and the not-updated list, sends the device
        /// command server to shutdown, and clears the cancel flag before the base reset runs.
        /// </summary>
        protected override void ResetFirmwareUpdater()
        {
            this.devicesToUpdateCount = 0;
            this.devicesUpdatedSoFarCount = 0;
            this.linkFirmwareUpdateInfos = null;
            this.DevicesNotUpdated = null;
            this.commandsToSendCount = 0;
            this.commandsFinishedCount = 0;

            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().BeginOperation(ServerStatus.Shutdown);

            this.isCancelRequested = false;

            base.ResetFirmwareUpdater();
        }

        /// <summary>
        /// Firmware candidates come from the runtime object of control-station and enclosure
        /// devices; any other device gets an empty list and so is marked not updated.
        /// </summary>
        protected virtual List<DeviceFirmwareInfo> GetAvailableDeviceFirmwareInfoList(DomainDeviceBase device)
        {
            return device is ControlStationDevice ? ((ControlStationDeviceRuntimeDomainObject)device.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo :
                device is EnclosureDevice ? ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo :
                new List<DeviceFirmwareInfo>();
        }

        /// <summary>
        /// Sets the link to the generic upgrade-mode failure, then refines that status from a
        /// matching error code. A protocol error of the update error type raises a failure with
        /// that code. An exception caught by the second branch raises a generic failure for the
        /// current command's devices and stops the scan.
        /// </summary>
        protected void HandleFailedEnterDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo, MessageResult result)
        {
            linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.SetUpgradeModeFailed;

            foreach (System.Exception e in result.MessageExceptions)
            {
                if (e is BadResponseException)
                {
                    BadResponseException bre = e as BadResponseException;
                    // Only error codes of the update error enum are interpreted; other bad
                    // responses leave the status at SetUpgradeModeFailed and raise no event.
                    if (bre.EnumType == typeof(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType))
                    {
                        switch (bre.Errorcode)
                        {
                            case (int)Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.UpdateAlreadyStartedOnLink:
                                linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.UpdateAlreadyStartedOnLink;
                                break;

                            case (int)Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.DatabaseDownloadingProgressOnLink:
                                linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.DatabaseDownloadingProgressOnLink;
                                Log.LogError("Error Entering Firmware Upgrade: Database downloading progress on link: {LinkId}", linkFirmwareUpdateInfo.Link.Id);
                                break;
                        }

                        this.RaiseFirmwareUpdateFailedEvent(e.Message, (UpdateDeviceFirmwareErrorType)bre.Errorcode);
                    }
                }
                else if (e is BelridorException)
                {
                    // Without a current command the bitmap has zero length, so the event names no
                    // device positions.
                    BitArray failedDevices = linkFirmwareUpdateInfo.CurrentCommandParameters != null
                        ? new BitArray(linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceBitMap)
                        : new BitArray(0, true);

                    this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeModeFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                        UpdateDeviceFirmwareErrorType.GenericFailure, failedDevices, linkFirmwareUpdateInfo.Link.Id);
                    return;
                }
            }
        }

        /// <summary>
        /// Sends the exit command synchronously. On failure it raises one generic upgrade-mode
        /// failure for the first matching exception and ignores the rest; the link status is not
        /// changed.
        /// </summary>
        protected void ExitDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            IDataTransferCommand cmd = RuntimeDomainObjects.DataTransferCommand
                .CreateDeviceFirmwareUpgradeModeCommand(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceFirmwareUpgradeModeCommand.FirmwareUpgradeModeState.Exit, linkFirmwareUpdateInfo);
            MessageResult result = cmd.Execute();

            if (result.Failed)
            {
                foreach (Exception e in result.MessageExceptions)
                {
                    if (e is BadResponseException || e is BelridorException)
                    {
                        BitArray failedDevices = linkFirmwareUpdateInfo.CurrentCommandParameters != null
                            ? new BitArray(linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceBitMap)
                            : new BitArray(0, true);

                        this.RaiseFirmwareUpdateFailedEvent(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeModeFailedOnLink, new object[] { linkFirmwareUpdateInfo.CommunicationPathName }),
                            UpdateDeviceFirmwareErrorType.GenericFailure, failedDevices, linkFirmwareUpdateInfo.Link.Id);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without any transfer for names longer than 24 characters. Returns false
        /// after raising an upload failure when the uploader throws a transfer exception. Any other
        /// exception propagates to UpdateDeviceFirmware.
        /// </summary>
        protected bool UploadFirmwareFile(FirmwareFileUploader uploader, uint systemId, string firmwareFileName)
        {
            if (firmwareFileName.Length > FirmwareFileNameMaxLength)
            {

                this.RaiseFirmwareUpdateFailedEvent(stringManager.GetString(I18NStringKey.FirmwareFileNameTooLong), UpdateDeviceFirmwareErrorType.IOException);

                return false;
            }
            
            try
            {
                uploader.UploadSingleFirmwareFile(systemId, firmwareFileName);
            }
            catch (BelridorTransferException lte)
            {
                this.RaiseFirmwareUpdateFailedEvent(lte.Message, UpdateDeviceFirmwareErrorType.IOExceptionInUploadingFile);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retries entering upgrade mode while the link reports a database download in progress: at
        /// most two more attempts, each 50 seconds after the previous one, so the caller can block
        /// about 100 seconds.
        /// </summary>
        protected void TryEnterDeviceFirmwareUpgradeMode(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo)
        {
            this.EnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo);

            if (linkFirmwareUpdateInfo.LinkCommandsStatus == LinkCommandsStatus.DatabaseDownloadingProgressOnLink)
            {
                for (int retryCount = 2; retryCount > 0 && linkFirmwareUpdateInfo.LinkCommandsStatus == LinkCommandsStatus.DatabaseDownloadingProgressOnLink; retryCount--)
                {
                    // Status is reset before each retry, so only a fresh database-download report
                    // keeps the loop going.
                    linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.NoCommandsSent;
                    Thread.Sleep(50000);

                    this.EnterDeviceFirmwareUpgradeMode(linkFirmwareUpdateInfo);
                }
            }
        }

        /// <summary>
        /// Decides whether one device can be updated and records what it needs. Processors are
        /// always marked not updated. Devices with a class, and enclosure devices, get their
        /// firmware list. A device with no candidates, no link or a missing file is added to
        /// DevicesNotUpdated, which later stops the whole run.
        /// </summary>
        private void CompileInformationForDevice(DomainDeviceBase device)
        {
            bool flagToAddToDevicesNotUpdated = false;

            DeviceClass deviceClass = device.DeviceClassType;
            List<DeviceFirmwareInfo> deviceFirmwareInfoList = new List<DeviceFirmwareInfo>();
            if (device is Processor)
            {
                flagToAddToDevicesNotUpdated = true;
            }
            else if (deviceClass != DeviceClass.Unspecified)
            {
                deviceFirmwareInfoList = GetAvailableDeviceFirmwareInfoList(device);
            }
            else if (device is EnclosureDevice)
            {
                EnclosureDeviceType enclosureDeviceType = device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                deviceFirmwareInfoList = GetAvailableDeviceFirmwareInfoList(device);
            }

            if (deviceFirmwareInfoList.Count == 0)
            {
                flagToAddToDevicesNotUpdated = true;
            }

            foreach (DeviceFirmwareInfo deviceFirmwareInfo in deviceFirmwareInfoList)
            {
                string firmwareFileNameWithPath = deviceFirmwareInfo.DeviceOSInformation.FilePath;
                string firmwareFilenameOnProcessor = deviceFirmwareInfo.OSFilenameOnProcessor;

                // Looked up for each firmware entry, but it returns the same link record every
                // time, created on the first call.
                LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = GetLinkFirmwareUpdateInfo(device);

                if (linkFirmwareUpdateInfo != null)
                {
                    // Registers the file for upload only when the device has a link; the
                    // file-on-disk check below is separate.
                    CompileFirmwareFileInformation(deviceFirmwareInfo, linkFirmwareUpdateInfo.SystemId);
                }
                else
                {
                    flagToAddToDevicesNotUpdated = true;
                }

                // File bytes are loaded once per processor file name; a second device with the
                // same file reuses them.
                if (!String.IsNullOrEmpty(firmwareFileNameWithPath) && File.Exists(firmwareFileNameWithPath))
                {
                    if (!firmwareFiles.ContainsKey(firmwareFilenameOnProcessor))
                    {
                        firmwareFiles.Add(firmwareFilenameOnProcessor, this.ConvertFirmwareFileToByteArray(firmwareFileNameWithPath));
                    }
                    // For class-based devices the entry is added to the link's class update info,
                    // and the device's address on its link is stored once per device.
                    if (device.DeviceClassType != DeviceClass.Unspecified && linkFirmwareUpdateInfo != null)
                        linkFirmwareUpdateInfo.AddQSFirmwareUpdateInfo(deviceFirmwareInfo, true);

                    if (device.DeviceClassType != DeviceClass.Unspecified && deviceFirmwareInfoList != null && linkFirmwareUpdateInfo != null)
                    {
                        // If this QS device is not already added to this link's device dictionary
                        if (!linkFirmwareUpdateInfo.QSDeviceToLinkAddress.ContainsKey(device))
                        {
                            // add this QS Device along with its address on the link into the device dictionary.
                            linkFirmwareUpdateInfo.QSDeviceToLinkAddress.Add(device,
                                                                             device.LinkNodeOnControllingProcessor.
                                                                                 AddressOnLink);
                        }
                    }

                    this.CompileSpecificInformation(device);
                }
                else
                {
                    flagToAddToDevicesNotUpdated = true;
                }
            }

            // The Contains check keeps a device with several failing entries listed only once.
            if (flagToAddToDevicesNotUpdated && !this.DevicesNotUpdated.Contains(device))
            {
                this.DevicesNotUpdated.Add(device);
            }
        }

        /// <summary>
        /// Keeps one ordered, duplicate-free list of processor file names per system, and maps each
        /// name to its local file name without the directory; for example, a path ending in
        /// folder\abc.bin maps to abc.bin. The first mapping for a name wins.
        /// </summary>
        private void CompileFirmwareFileInformation(DeviceFirmwareInfo deviceFirmwareInfo, uint processorSystemId)
        {
            string firmwareFilenameOnProcessor = deviceFirmwareInfo.OSFilenameOnProcessor;

            if (!systemIdToFileNames.ContainsKey(processorSystemId))
            {
                systemIdToFileNames.Add(processorSystemId, new List<string>());
            }
            if (!systemIdToFileNames[processorSystemId].Contains(firmwareFilenameOnProcessor))
            {
                systemIdToFileNames[processorSystemId].Add(firmwareFilenameOnProcessor);

                if (!filenameOnProcessorToWindowsFilename.ContainsKey(firmwareFilenameOnProcessor))
                {
                    filenameOnProcessorToWindowsFilename.Add(firmwareFilenameOnProcessor,
                        Path.GetFileName(deviceFirmwareInfo.DeviceOSInformation.FilePath));
                }
            }
        }

        /// <summary>
        /// Prepares a link for its first command: clears its event, subscribes to its runtime
        /// progress changes, and sends. The subscription is removed in FinalizeUpdateProcessOnLink.
        /// </summary>
        private void SendCommandsForLink(uint linkId)
        {
            // Lets Reset the event (Event is off)
            manualResetEvents[linkId].Reset();
            LinkRuntimeDomainObject linkRuntimeDomainObject = (LinkRuntimeDomainObject)linkFirmwareUpdateInfos[linkId].Link.RuntimeDomainObject;
            int temp = linkRuntimeDomainObject.UpdateProgress;

            linkRuntimeDomainObject.PropertyChanged += new PropertyChangedEventHandler(this.linkRuntimeDomainObject_PropertyChanged);

            this.SendCommandOnLink(linkId);
        }

        /// <summary>
        /// Sends the link's next command or finalizes the link. It is called once from
        /// SendCommandsForLink and then from ProcessEvent after each success, so each link has at
        /// most one command in flight.
        /// </summary>
        private void SendCommandOnLink(uint linkId)
        {
            LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = linkFirmwareUpdateInfos[linkId];

            Log.LogInformation("QS Firmware Update: SendCommandOnLink - LinkCommandsStatus: {LinkCommandsStatus}", linkFirmwareUpdateInfo.LinkCommandsStatus);

            // Cancellation takes effect here, between commands. The link ends with the cancel
            // status, which FinalizeUpdateProcessOnLink reports as timed out for the remaining
            // devices without raising a failure event.
            if (this.IsCancelRequested == true)
            {
                linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.IsCancelRequested;
                this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.IsCancelRequested);
                return;
            }


            if (linkFirmwareUpdateInfo.LinkCommandsStatus !=
                LinkCommandsStatus.CommandsStoppedAsLastCommandFailedWithUnknownError ||
                linkFirmwareUpdateInfo.LinkCommandsStatus ==
                LinkCommandsStatus.CommandsStoppedAsLastCommandTimedOut)
            {
                // Devices of the command just finished, or the default bitmap before the first
                // command; passed with the all-devices-updated event when the queue is empty.
                BitArray failedDevices = new BitArray(DefaultDeviceBitmap);

                if (linkFirmwareUpdateInfo.CurrentCommandParameters != null)
                {
                    failedDevices = new BitArray(linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceBitMap);
                }

                linkFirmwareUpdateInfo.LinkCommandsStatus = LinkCommandsStatus.CommandsAreInProgress;
                UpdateDeviceCommandParameters nextCommandParameters =
                    linkFirmwareUpdateInfo.GetNextCommandParameters();

                // Taking the next parameters advances the link's queue; the timestamp set after
                // sending starts the timeout clock for this command.
                if (nextCommandParameters != null)
                {
                    ((IDataTransferCommand)RuntimeDomainObjects.DataTransferCommand.CreateUpdateDeviceFirmwareCommand(linkFirmwareUpdateInfo, nextCommandParameters)).Execute();
                    linkFirmwareUpdateInfo.LastUpdateRecievedTime = DateTime.Now;
                }
                else
                {
                    // With no commands left, the family is reported complete and the link is
                    // finalized as successful.
                    this.RaiseOverallProgressUpdateEvent(
                        FirmwareUpdateProcessAction.FirmwareUpdateFinished,
                        failedDevices, linkId);
                    this.FinalizeUpdateProcessOnLink(linkId, LinkCommandsStatus.AllCommandsSuccessfullyFinished);
                }
            }
        }

        /// <summary>
        /// Turns a device bitmap into queued progress entries, and only for commands whose device
        /// info has a class. For each set bit, NoError gives a per-command entry, a QS link gives a
        /// per-device entry looked up by bit index, and any other link gives a per-command entry.
        /// </summary>
        private void UpdateProgressInfo(LinkFirmwareUpdateInfo linkFirmwareUpdateInfo, BitArray deviceBitmap,
            FirmwareOperationStatus status, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType errorType)
        {
            if (linkFirmwareUpdateInfo.CurrentCommandParameters != null 
                && linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceInfo != null)
            {
                DeviceFamily deviceFamilyType = linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceInfo.DeviceFamilyType;
            }
            else
            {
                // When there is no current command or device info, the call stack is logged to
                // show which path reported.
                StackTrace st = new StackTrace(true);
                Log.LogInformation("{StackTrace}", st.ToString());
            }

            if (linkFirmwareUpdateInfo.CurrentCommandParameters != null
                && linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceInfo != null
                && linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceInfo.DeviceClassType != DeviceClass.Unspecified)
            {
                for (int deviceCount = 0; deviceCount < deviceBitmap.Length; deviceCount++)
                {
                    if (deviceBitmap[deviceCount])
                    {
                        if (errorType == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.NoError)
                        {
                            QSDeviceFirmwareUpdateProgressInfo deviceFirmwareUpdateProgressInfo =
                                new QSDeviceFirmwareUpdateProgressInfo(linkFirmwareUpdateInfo.CurrentCommandParameters,
                                                                       status, errorType, linkFirmwareUpdateInfo.Link.Id);
                            progressInfoQueue.Enqueue(deviceFirmwareUpdateProgressInfo);
                        }
                        else
                        {
                            // Bit index n is the key into the class update info's Devices; bits
                            // without a matching device are skipped.
                            if (linkFirmwareUpdateInfo.Link.IsQSLink)
                            {
                                QSDeviceClassFirmwareUpdateInfo updateInfo =
                                    linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(
                                        linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceInfo);

                                if (updateInfo != null && updateInfo.Devices.ContainsKey(deviceCount))
                                {
                                    DomainDeviceBase domainDevice = updateInfo.Devices[deviceCount];
                                    // The display name joins the device name and the type name
                                    // with " - ".
                                    string deviceName = RuntimeUtilities.GetDeviceName(domainDevice, true) + " - " + RuntimeUtilities.GetDeviceTypeName(domainDevice);
                                    DeviceFirmwareUpdateProgressInfo deviceFirmwareUpdateProgressInfo =
                                        new DeviceFirmwareUpdateProgressInfo(domainDevice, deviceName,
                                                                             status, errorType);
                                    progressInfoQueue.Enqueue(deviceFirmwareUpdateProgressInfo);
                                }
                            }
                            else
                            {
                                QSDeviceFirmwareUpdateProgressInfo deviceFirmwareUpdateProgressInfo =
                                    new QSDeviceFirmwareUpdateProgressInfo(linkFirmwareUpdateInfo.CurrentCommandParameters,
                                                                       status, errorType, linkFirmwareUpdateInfo.Link.Id);
                                progressInfoQueue.Enqueue(deviceFirmwareUpdateProgressInfo);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single exit for a link. It sets the final status, marks the link finished for the
        /// timeout crawler, reports leftover devices on timeout or cancel, unhooks progress events
        /// and signals the link's event. Links without an event or a record are ignored.
        /// </summary>
        private void FinalizeUpdateProcessOnLink(uint linkId, LinkCommandsStatus linkCommandsStatus)
        {
            if (manualResetEvents != null && manualResetEvents.ContainsKey(linkId) &&
                linkFirmwareUpdateInfos != null && linkFirmwareUpdateInfos.ContainsKey(linkId))
            {
                LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = linkFirmwareUpdateInfos[linkId];

                linkFirmwareUpdateInfo.LinkCommandsStatus = linkCommandsStatus;

                LockCookie myLockCookie = new LockCookie();
                bool isUpgradedFromReaderToWriterLock = false;
                // The timeout crawler calls this while holding a reader lock, so that lock is
                // upgraded and later downgraded back; other callers take the writer lock.
                if (linkFirmwareUpdateInfo.ReaderWriterLock.IsReaderLockHeld)
                {
                    myLockCookie = linkFirmwareUpdateInfo.ReaderWriterLock.UpgradeToWriterLock(Timeout.Infinite);
                    isUpgradedFromReaderToWriterLock = true;
                }
                else
                {
                    linkFirmwareUpdateInfo.ReaderWriterLock.AcquireWriterLock(Timeout.Infinite);
                }
                // MinValue is the marker the timeout crawler skips, so a finished link is not
                // timed out again.
                linkFirmwareUpdateInfo.LastUpdateRecievedTime = DateTime.MinValue;
                if (isUpgradedFromReaderToWriterLock)
                {
                    linkFirmwareUpdateInfo.ReaderWriterLock.DowngradeFromWriterLock(ref myLockCookie);
                }
                else
                {
                    linkFirmwareUpdateInfo.ReaderWriterLock.ReleaseLock();
                }

                // First the current command's devices are reported as timed out. Then the loop
                // drains the queue and reports every remaining command's devices as blocked; it
                // ends only because each GetNextCommandParameters call lowers CommandCount. Only a
                // real timeout, not a cancel, also raises a failure event.
                if (linkFirmwareUpdateInfo.LinkCommandsStatus == LinkCommandsStatus.CommandsStoppedAsLastCommandTimedOut
                    || linkFirmwareUpdateInfo.LinkCommandsStatus ==
                    LinkCommandsStatus.IsCancelRequested)
                {
                    this.UpdateProgressInfo(linkFirmwareUpdateInfo,
                                       linkFirmwareUpdateInfo.CurrentCommandParameters != null
                                           ? new BitArray(linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceBitMap)
                                           : new BitArray(0, true),
                                       FirmwareOperationStatus.Failed,
                                       UpdateDeviceFirmwareErrorType.UpdateTimedOut);
                    while (linkFirmwareUpdateInfo.CommandCount != 0)
                    {
                        UpdateDeviceCommandParameters updateDeviceCommandParameters = linkFirmwareUpdateInfo.GetNextCommandParameters();
                        this.UpdateProgressInfo(linkFirmwareUpdateInfo,
                                           new BitArray(updateDeviceCommandParameters.DeviceBitMap),
                                           FirmwareOperationStatus.Failed,
                                           UpdateDeviceFirmwareErrorType.NoUpdatesAllowedAsLastCommandTimedOut);
                    }

                    if (linkFirmwareUpdateInfo.LinkCommandsStatus == LinkCommandsStatus.CommandsStoppedAsLastCommandTimedOut)
                    {
                        this.RaiseFirmwareUpdateFailedEvent(
                            BelridorEnum.GetValueString(UpdateDeviceFirmwareErrorType.UpdateTimedOut),
                            UpdateDeviceFirmwareErrorType.UpdateTimedOut,
                            new BitArray(linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceBitMap),
                            linkId);
                    }
                }

                ((INotifyPropertyChanged)linkFirmwareUpdateInfo.Link.RuntimeDomainObject).PropertyChanged -=
                                                            new PropertyChangedEventHandler(this.linkRuntimeDomainObject_PropertyChanged);

                // Set last, after the reports are queued; this releases this link's slot in the
                // WaitAll call.
                manualResetEvents[linkId].Set();
            }
        }

        /// <summary>
        /// Tracks progress within the command in flight. The progress value is a percentage, so
        /// with 3 commands sent and progress 40, FinishedCommandsCount becomes 2.4. Every update
        /// also refreshes the timeout timestamp, so a slow command that is still making progress
        /// does not time out.
        /// </summary>
        private void linkRuntimeDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UpdateProgress")
            {
                LinkRuntimeDomainObject linkRuntimeDomainObject = sender as LinkRuntimeDomainObject;
                int progress = linkRuntimeDomainObject.UpdateProgress;
                // The runtime object's id is used as the link id.
                LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = this.linkFirmwareUpdateInfos[linkRuntimeDomainObject.ObjectId];

                linkFirmwareUpdateInfo.ReaderWriterLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    linkFirmwareUpdateInfo.LastUpdateRecievedTime = DateTime.Now;
                    linkFirmwareUpdateInfo.FinishedCommandsCount = linkFirmwareUpdateInfo.SentCommandsCount - 1 + (progress / 100f);
                }
                finally
                {
                    linkFirmwareUpdateInfo.ReaderWriterLock.ReleaseLock();
                }
            }
        }

        /// <summary>
        /// Periodic progress reporter: sums finished devices and fractional finished commands
        /// across links, drains the queued progress entries and raises one progress event.
        /// </summary>
        private class FirmwareUpdateProgressNotifier : ProgressNotifier
        {
            DeviceFirmwareUpdaterBase deviceFirmwareUpdater;

            public FirmwareUpdateProgressNotifier(DeviceFirmwareUpdaterBase deviceFirmwareUpdater)
            {
                this.deviceFirmwareUpdater = deviceFirmwareUpdater;
            }

            protected override void TimerElapsedDo()
            {
                int devicesFinishedCount = 0;
                float commandsFinishedCount = 0;
                bool readerWriterLockTimedOut = false;
                foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in this.deviceFirmwareUpdater.linkFirmwareUpdateInfos.Values)
                {
                    try
                    {
                        // Waits at most 1000 ms for each link's lock; on a timeout the whole tick
                        // keeps the previous totals rather than publishing a partial sum.
                        linkFirmwareUpdateInfo.ReaderWriterLock.AcquireReaderLock(1000);

                        devicesFinishedCount += linkFirmwareUpdateInfo.UpdateDoneDeviceCount;
                        commandsFinishedCount += linkFirmwareUpdateInfo.FinishedCommandsCount;

                        linkFirmwareUpdateInfo.ReaderWriterLock.ReleaseLock();
                    }
                    catch (System.ApplicationException)
                    {
                        readerWriterLockTimedOut = true;
                        break;
                    }
                }

                if (!readerWriterLockTimedOut)
                {
                    this.deviceFirmwareUpdater.commandsFinishedCount = commandsFinishedCount;
                    this.deviceFirmwareUpdater.devicesUpdatedSoFarCount = devicesFinishedCount;
                }

                List<ProgressInfo> progressInfoList = new List<ProgressInfo>();

                // The shared static queue is drained in one call, so entries from all links go out
                // in a single event.
                if (FirmwareUpdaterBase.progressInfoQueue.Count > 0)
                {
                    progressInfoList = FirmwareUpdaterBase.progressInfoQueue.DequeueAll();
                }

                // Percentage rounded to three decimals; for example, 2.4 of 6 commands gives 40.
                double percent = Math.Round((100f * this.deviceFirmwareUpdater.commandsFinishedCount / this.deviceFirmwareUpdater.commandsToSendCount), 3);

                this.deviceFirmwareUpdater.RaiseProgressUpdateEvent(TaskTypeOfProgress.Device,
                                    this.deviceFirmwareUpdater.devicesToUpdateCount,
                                    this.deviceFirmwareUpdater.devicesUpdatedSoFarCount, percent,
                                    progressInfoList, this.deviceFirmwareUpdater.commandsToSendCount);
            }
        }

        /// <summary>
        /// Watchdog, ticking once a second, that ends links whose command has been silent longer
        /// than the configured limit.
        /// </summary>
        protected class TimedOutCommandsCrawler
        {
            /// <summary>
            /// Tick period in milliseconds.
            /// </summary>
            private long crawlerInterval = 1000;
            private System.Timers.Timer timer;
            internal int commandTimeOutInterval;

            public int CommandTimeOutInterval
            {
                get { return commandTimeOutInterval; }
                set { commandTimeOutInterval = value; }
            }

            /// <summary>
            /// Static guard shared by all crawlers: 0 means idle, 1 a tick is running, -1 stopped.
            /// Ticks that find it non-zero do nothing.
            /// </summary>
            private static int syncpoint = 0;

            private DeviceFirmwareUpdaterBase deviceFirmwareUpdater;

            /// <summary>
            /// The timer runs as soon as the crawler is constructed; StartCrawler only resets the
            /// guard and starts the timer again.
            /// </summary>
            public TimedOutCommandsCrawler(DeviceFirmwareUpdaterBase deviceFirmwareUpdater)
            {
                this.deviceFirmwareUpdater = deviceFirmwareUpdater;

                timer = new System.Timers.Timer(crawlerInterval);
                timer.Elapsed += new ElapsedEventHandler(this.timer_Elapsed);
                timer.Start();
            }

            private void timer_Elapsed(object source, ElapsedEventArgs e)
            {
                // Only one tick runs at a time; an overlapping tick is skipped rather than queued.
                if (Interlocked.CompareExchange(ref syncpoint, 1, 0) == 0)
                {
                    foreach (LinkFirmwareUpdateInfo linkFirmwareUpdateInfo in this.deviceFirmwareUpdater.linkFirmwareUpdateInfos.Values)
                    {
                        try
                        {
                            // Waits up to 6000 ms for the reader lock; a busy link is skipped
                            // until the next tick.
                            linkFirmwareUpdateInfo.ReaderWriterLock.AcquireReaderLock(6000);
                        }
                        catch (System.ApplicationException)
                        {
                            continue;
                        }
                        try
                        {
                            if (linkFirmwareUpdateInfo.LastUpdateRecievedTime != DateTime.MinValue)
                            {
                                // For example, a last report 241000 ms ago against a 240000 ms
                                // limit ends the link as timed out. The reader lock is held
                                // through finalization, which upgrades it.
                                if ((DateTime.Now - linkFirmwareUpdateInfo.LastUpdateRecievedTime).TotalMilliseconds > commandTimeOutInterval)
                                {
                                    Log.LogInformation("Command timed out: {LinkId}", linkFirmwareUpdateInfo.Link.Id);
                                    Log.LogInformation("Device that are to be updated on this link for this command: {DeviceCount}", linkFirmwareUpdateInfo.CurrentCommandParameters.DeviceCount);
                                    Log.LogInformation("Devices updated so far: {UpdatedDeviceCount}", linkFirmwareUpdateInfo.UpdateDoneDeviceCount);

                                    this.deviceFirmwareUpdater.FinalizeUpdateProcessOnLink(linkFirmwareUpdateInfo.Link.Id,
                                                                        LinkCommandsStatus.CommandsStoppedAsLastCommandTimedOut);
                                }
                            }
                        }
                        finally
                        {
                            linkFirmwareUpdateInfo.ReaderWriterLock.ReleaseLock();
                        }
                    }
                    // Cleared after the scan so the next tick can run.
                    syncpoint = 0;
                }
            }

            public void StartCrawler()
            {
                syncpoint = 0;
                timer.Start();
            }

            /// <summary>
            /// Stops the timer, then waits for any running tick to finish and swaps the guard to
            /// -1, so ticks the timer has already dispatched exit without scanning.
            /// </summary>
            public void StopCrawler()
            {
                timer.Stop();
                if (syncpoint == -1)
                {
                    return;
                }
                while (Interlocked.CompareExchange(ref syncpoint, -1, 0) != 0)
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Logger shared by this class and its nested classes.
        /// </summary>
        private static ILogger<DeviceFirmwareUpdaterBase> Log => BelridorLogging<DeviceFirmwareUpdaterBase>.Log;
    }

}
