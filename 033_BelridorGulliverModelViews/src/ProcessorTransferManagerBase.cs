/*
 * Runs one processor through a project transfer: starting a session, applying the database,
 * checking its transfer GUID and data integrity, and reconnecting afterwards. Each step reports
 * progress through UpdateCurrentTransferCommand and failures through FailureMessageHandler. Both
 * write to the shared TransferStatusObject, and a failure also sets TransferFailed, so a caller
 * can run the steps in order and check that flag between them. Derived classes supply how a
 * session starts, the file path and the communication client type. Each network step opens its own
 * LeapCommunicationManager and disposes it before returning. Reconnection polls with a probe ping
 * until a configured timeout, then records a ReconnectionResult and sends an analytics event.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Services.Core.LAPFramework.Enums;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using LoggerExtensions = Microsoft.Extensions.Logging.LoggerExtensions;
using System.Diagnostics;
using System.Windows;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using System.Windows.Threading;


namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public abstract class ProcessorTransferManagerBase
    {
        /// <summary>
        /// May be null; every reporting method checks it, so the manager can run without a status
        /// display and still log and flag failures.
        /// </summary>
        protected TransferStatusObject transferStatusObject;
        protected readonly IBelridorI18NReaderInstance GUIStringManager = BelridorI18NReader.GetReader().GetInstance();
        protected readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Pause in milliseconds between reconnection attempts in ReconnectToProcessor.
        /// </summary>
        private const int ConnectionAttemptTimeout = 10 * 1000; // 10 Secs
        /// <summary>
        /// Timeout in milliseconds given to the ping request in ProbeConnection.
        /// </summary>
        private const int ReconnectionProbeTimeout = 5 * 1000; // 5 Secs

        protected ProcessorTransferManagerBase(ProcessorModelView processor, TransferStatusObject transferStatusObject)
        {
            Processor = processor;
            this.transferStatusObject = transferStatusObject;
            TransferFailed = false;
        }

        internal ProcessorModelView Processor { get; private set; }

        /// <summary>
        /// Only FailureMessageHandler sets this, and nothing here clears it, so one failed step
        /// marks the whole transfer for this processor as failed.
        /// </summary>
        internal bool TransferFailed { get; private set; }

        /// <summary>
        /// Text used in every progress and failure message: the graphical path, the localized
        /// processor label and the processor name, joined by spaces.
        /// </summary>
        internal string ProcessorPath => string.Format("{0} {1} {2}", Processor.Processor.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, stringManager.GetString(I18NStringKey.ProcessorShortDescription), Processor.Name);

        private IEnumerable<DomainObjectModelViewBase> devicesAssignedOnProcessor;

        internal IEnumerable<DomainObjectModelViewBase> DevicesAssignedOnProcessor
        {
            get
            {
                // Loaded once on first read and kept, so later changes to the processor's assigned
                // devices are not seen by this instance.
                if (devicesAssignedOnProcessor == null)
                {
                    devicesAssignedOnProcessor = Processor.GetAssignedDevices();
                }
                return devicesAssignedOnProcessor;
            }
        }

        /// <summary>
        /// The href comes from the derived class, and null or empty counts as failure. It is
        /// returned in both cases, so the caller decides whether to go on.
        /// </summary>
        internal string BeginTransferSession()
        {
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferRequestForProcessor, ProcessorPath));
            string transferHref = BeginTransferSessionInternal();
            if (!string.IsNullOrEmpty(transferHref))
            {
                UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferRequestSuccessForProcessor, ProcessorPath));
            }
            else
            {
                FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferRequestFailForProcessor, ProcessorPath));
            }
            return transferHref;
        }

        internal void ApplyDatabase(string transferHref, bool forceFullTransfer)
        {
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferApplyRequestForProcessor, ProcessorPath));
            // A new manager is created for this call and disposed when the apply step finishes.
            using (LeapCommunicationManager LeapCommunicationManager = new LeapCommunicationManager(Processor))
            {
                LeapCommandRequest applyDatabaseRequest = CreateApplyDatabaseRequest(transferHref, forceFullTransfer);
                // Waits up to 390000 ms (6.5 minutes) for the processor to apply the database.
                LeapCommandResponse commandResponse = LeapCommunicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(applyDatabaseRequest, 390000);

                // Only a response whose status code is exactly "204 NoContent" counts as success;
                // a null response or any other status takes the failure branch.
                if (commandResponse is { Header.StatusCode: "204 NoContent" })
                {
                    UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferApplyRequestSuccessForProcessor, ProcessorPath));
                }
                else
                {
                    // The firmware check runs on the UI thread because it may show a dialog. The
                    // failure below is reported whether or not that dialog appears.
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        // check if firmware version on the processor is newer than the version bundled with Design Studio, this can cause transfers to fail
                        if (Processor.ProcessorFirmwareImage != null && FirmwareFileProvider.Instance.CompareFirmwareVersions(FirmwareFileProvider.Instance.FirmwarePackageInformation.Version, Processor.ProcessorFirmwareImage.Firmware.DisplayName) < 0)
                        {
                            ShowProcessorVersionNewerErrorMessage();
                        }
                    }, DispatcherPriority.Normal);

                    FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferApplyRequestFailForProcessor, ProcessorPath));
                }
            }
        }

        /// <summary>
        /// ReconnectToProcessor calls this to discard a client that did not answer the probe.
        /// </summary>
        internal void ResetConnection()
        {
            Processor.RemoveCommunicationClient();
        }

        internal void ResetDatabaseDefinition()
        {
            Singleton<DatabaseDefinitionManager>.Instance.RemoveDatabaseDefinition(Processor);
        }

        /// <summary>
        /// Compares the transfer GUID stored in this processor's database definition with the open
        /// project's GUID. A missing definition and a mismatch are reported with different
        /// messages.
        /// </summary>
        internal void VerifyTransferGuid()
        {
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferVerifyTransferGuidForProcessor, ProcessorPath));
            DatabaseDefinition databaseDefinition = Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseDefinition(Processor);
            if (databaseDefinition != null)
            {
                // Plain string equality against Guid.ToString(), so the stored text must match
                // that exact format and letter case.
                if (databaseDefinition.TransferGuid == Project.Fetch().TransferGuid.ToString())
                {
                    UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferVerifyTransferGuidSuccessForProcessor, ProcessorPath));
                }
                else
                {
                    FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferVerifyTransferGuidIncorrectForProcessor, ProcessorPath));
                }
            }
            else
            {
                FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferVerifyTransferGuidFailForProcessor, ProcessorPath));
            }
        }

        internal void VerifyDatabaseTransferStatus()
        {
            // Stays empty when the response is null, invalid or has no status, which leads to the
            // generic failure message below.
            string status = string.Empty;
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferVerifyDatabaseTransferForProcessor, ProcessorPath));
            using (LeapCommunicationManager LeapCommunicationManager = new LeapCommunicationManager(Processor))
            {
                LeapCommandRequest readDatabaseStatusRequest = new ReadDatabaseStatusRequest(Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseHref(Processor));
                ReadDatabaseStatusCommandResponse commandResponse = LeapCommunicationManager.SendRequestAndGetBackResponse<ReadDatabaseStatusCommandResponse>(readDatabaseStatusRequest);
                if (commandResponse != null && commandResponse.IsValid() && commandResponse.Body != null && commandResponse.Body.DatabaseStatus != null)
                {
                    status = commandResponse.Body.DatabaseStatus.DataIntegrity;
                }
            }

            if (!string.IsNullOrEmpty(status))
            {
                // Only an exact, case-sensitive match with the CONSISTENT name passes; any other
                // non-empty status is a failure.
                if (status.Equals(DatabaseStatusType.CONSISTENT.ToString()))
                {
                    UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferVerifyDatabaseTransferSuccessForProcessor, status, ProcessorPath));
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    string translatedStatus = status;
                    // For a status that names a DatabaseStatusType member, the message starts with
                    // that member's display string and a localized list text, and the status
                    // argument becomes a localized resource label. An unknown status is passed
                    // through as received.
                    if (Enum.IsDefined(typeof(DatabaseStatusType), status))
                    {
                        sb.Append(string.Format("{0} {1} ",
                            BelridorEnum.GetValueString((DatabaseStatusType)Enum.Parse(typeof(DatabaseStatusType), status)),
                            VisualIdManager.GetManager()
                                .GetString(I18NStringKey.PartialStopAdjectiveList)));
                        translatedStatus = stringManager.GetString(I18NStringKey.ResourceStatus);
                    }

                    sb.Append(GUIStringManager.GetString(I18NStringKey.TransferVerifyDatabaseTransferSuccessForProcessor,
                        translatedStatus, ProcessorPath));
                    FailureMessageHandler(sb.ToString());
                }
            }
            else
            {
                FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferVerifyDatabaseTransferFailForProcessor, ProcessorPath));
            }
        }

        /// <summary>
        /// Polls until the probe succeeds, the token is cancelled or TransferReconnectionTimeout
        /// elapses. Cancellation is checked only at the top of each pass. Example: with a 60000 ms
        /// timeout and no client, passes start at about 0, 10, 20, 30, 40 and 50 s. A pass where a
        /// client exists but fails adds up to 5 s of probing.
        /// </summary>
        internal ReconnectionResult ReconnectToProcessor(CancellationToken cancellationToken, Stopwatch reconnectionPhaseStopwatch = null)
        {
            bool connected = false;
            bool operationCanceled = false;
            ReconnectionResult result = null;
            
            UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.TransferResetConnectionForProcessor, ProcessorPath));
            
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                // The configured value is read as milliseconds.
                TimeSpan reconnectTimeout = TimeSpan.FromMilliseconds(GulliverConfiguration.Instance.TransferReconnectionTimeout);
                
                // Elapsed time is checked only before each pass, so the last pass can start just
                // under the limit, and the loop can overrun it by up to a probe plus a pause.
                while (stopwatch.Elapsed < reconnectTimeout)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        operationCanceled = true;
                        break;
                    }

                    // When no client exists nothing is probed, and the pass only logs and waits.
                    ICommunicationClient communicationClient = Processor.GetCommunicationClient();
                    if (communicationClient != null)
                    {
                        if (ProbeConnection())
                        {
                            LoggerExtensions.LogInformation(Log, "Communication client {CommunicationClientType}", communicationClient.CommunicationClientType);

                            LoggerExtensions.LogInformation(Log, "Processor with {ProcessorIPAddress} is connected", Processor.IPAddress);
                            connected = true;
                            break;
                        }

                        LoggerExtensions.LogInformation(Log, "Cached communication client for processor {ProcessorIPAddress} did not respond to probe; discarding stale client", Processor.IPAddress);
                        // Dropping the unresponsive client lets a fresh one be obtained on a later
                        // pass.
                        ResetConnection();
                    }

                    LoggerExtensions.LogInformation(Log, "Processor with {ProcessorIPAddress} is not connected", Processor.IPAddress);
                    Thread.Sleep(ConnectionAttemptTimeout);
                }
            }
            finally
            {
                // The result and analytics event are recorded even if an exception leaves the
                // loop. In that case neither flag is set, so the status is Timeout and the
                // exception still propagates without a return value.
                stopwatch.Stop();

                ReconnectionStatus status;
                // Canceled is chosen first, then Success; every other ending counts as Timeout.
                if (operationCanceled)
                {
                    status = ReconnectionStatus.Canceled;
                }
                else if (connected)
                {
                    status = ReconnectionStatus.Success;
                }
                else
                {
                    status = ReconnectionStatus.Timeout;
                }

                // When the caller passes a phase stopwatch, its elapsed time is reported instead
                // of this loop's own, so the duration can include time measured outside this
                // method.
                long durationMs = reconnectionPhaseStopwatch?.ElapsedMilliseconds ?? stopwatch.ElapsedMilliseconds;
                result = new ReconnectionResult(Processor.Id, status, durationMs);
                ReconnectionAnalyticsLogger.LogReconnectionEnded(result, CommunicationClientType);

                // A cancelled reconnection is not reported as a failure; only a timeout sets
                // TransferFailed.
                if (!connected && !operationCanceled)
                {
                    FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.TransferResetConnectionRetryTimeoutForProcessor, ProcessorPath));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only for a valid ping response within 5 s. Any exception is logged and
        /// treated as unreachable, so the reconnection loop keeps trying.
        /// </summary>
        internal virtual bool ProbeConnection()
        {
            try
            {
                using LeapCommunicationManager LeapCommunicationManager = new LeapCommunicationManager(Processor);
                var pingCommandResponse = LeapCommunicationManager.SendRequestAndGetBackResponse<PingCommandResponse>(
                    new PingCommandRequest(), ReconnectionProbeTimeout);
                return pingCommandResponse != null && pingCommandResponse.IsValid();
            }
            catch (Exception exception)
            {
                LoggerExtensions.LogWarning(Log, exception, "Probe ping failed for processor {ProcessorIPAddress}", Processor.IPAddress);
                return false;
            }
        }

        /// <summary>
        /// A new status manager is built on this instance for each call, so it reports through this
        /// manager's status methods.
        /// </summary>
        internal List<string> HandleTransferOperationStatus(TransferType transferType)
        {
            DeviceTransferOperationStatusManager deviceTransferManager = new DeviceTransferOperationStatusManager(this);
            return deviceTransferManager.HandleOperationStatus(transferType);
        }

        /// <summary>
        /// Returns an empty list when the response is null, invalid or lists no progress resources,
        /// so callers can enumerate the result without a null check.
        /// </summary>
        internal IEnumerable<string> BeginDeviceTransfer(bool forceFullTransfer)
        {
            IEnumerable<string> deviceHrefs = new List<string>();
            using LeapCommunicationManager LeapCommunicationManager = new LeapCommunicationManager(Processor);
            BeginDeviceTransferRequest forceFullTransferRequest = new BeginDeviceTransferRequest(forceFullTransfer);
            DeviceTransferCommandResponse commandResponse = LeapCommunicationManager.SendRequestAndGetBackResponse<DeviceTransferCommandResponse>(forceFullTransferRequest);
            if (commandResponse != null && commandResponse.IsValid() && commandResponse.Header.ProgressResources != null)
            {
                // ToList takes the hrefs before the communication manager is disposed at the end
                // of the method.
                deviceHrefs = commandResponse.Header.ProgressResources.Select(resource => resource.href).ToList();
            }
            return deviceHrefs;
        }

        internal void HandleDeviceTransferStatus()
        {
            TransferDeviceStatusManager TransferDeviceStatusManager = new TransferDeviceStatusManager(this);
            TransferDeviceStatusManager.ShowDeviceStatus();
        }

        /// <summary>
        /// Same as the parameterless overload, but the status manager is given the device hrefs
        /// returned by BeginDeviceTransfer.
        /// </summary>
        internal void HandleDeviceTransferStatus(IEnumerable<string> deviceHrefs)
        {
            TransferDeviceStatusManager TransferDeviceStatusManager = new TransferDeviceStatusManager(this);
            TransferDeviceStatusManager.ShowDeviceStatus(deviceHrefs);
        }
        
        /// <summary>
        /// Uses SendRequest rather than the request-and-response call, so no reply is read or
        /// checked here.
        /// </summary>
        internal void CancelTransfer(string transferHref)
        {
            LoggerExtensions.LogInformation(Log, "Sending transfer cancellation request to processor {ProcessorPath}", ProcessorPath);
            using LeapCommunicationManager LeapCommunicationManager = new LeapCommunicationManager(Processor);
            LeapCommunicationManager.SendRequest(new CancelTransferRequest(transferHref));
        }

        internal void UpdateCurrentTransferCommand(string message)
        {
            if (transferStatusObject != null)
            {
                transferStatusObject.UpdateCurrentTransferCommand(message);
            }

            // The message is logged even when there is no status object.
            LoggerExtensions.LogInformation(Log, "{Message}", message);
        }

        /// <summary>
        /// Unlike UpdateCurrentTransferCommand, this does not write the message to the log. Its
        /// main effect is setting TransferFailed.
        /// </summary>
        internal void FailureMessageHandler(string message)
        {
            if (transferStatusObject != null)
            {
                transferStatusObject.UpdateFailureCommand(message);
            }

            TransferFailed = true;
        }

        internal DomainObjectModelViewBase GetDeviceFromDeviceHref(string deviceHref)
        {
            DomainObjectModelViewBase device = null;
            // The device id is the last '/' segment of the href, so "a/b/1234" gives "1234", which
            // is matched against Id.ToString(). A trailing slash gives an empty segment and a null
            // result.
            string deviceId = deviceHref.Split('/').LastOrDefault();
            if (!string.IsNullOrEmpty(deviceId))
            {
                device = DevicesAssignedOnProcessor.FirstOrDefault(device => device.Id.ToString() == deviceId);
            }
            return device;
        }

        protected abstract string BeginTransferSessionInternal();

        protected LeapCommandRequest CreateApplyDatabaseRequest(string transferHref, bool forceFullTransfer)
        {
            // Every apply request uses MergeStrategyType.None; only the full-transfer flag varies.
            return new ApplyDatabaseRequest(transferHref, forceFullTransfer, MergeStrategyType.None);
        }

        /// <summary>
        /// Builds one error text that lists, one per line, every processor in the project that has
        /// a firmware image, each with its path, label and firmware display name.
        /// </summary>
        private void ShowProcessorVersionNewerErrorMessage()
        {
            StringBuilder sb = new StringBuilder(GUIStringManager.GetString(I18NStringKey.TransferProcessorVersionNewerError));
            foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                foreach (ProcessorModelView processor in processorSystemModelView.ProcessorModelViewCollection)
                {
                    if (processor.ProcessorFirmwareImage != null)
                    {
                        sb.Append(Environment.NewLine);
                        string message = string.Format("{0} {1} {2}", processor.FullPathWithoutAreaWithAngleSeparator, stringManager.GetString(I18NStringKey.Processor), processor.ProcessorFirmwareImage.Firmware.DisplayName);
                        sb.Append(message);
                    }
                }
            }
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(sb.ToString(), false);
        }

        internal abstract string FilePath { get; }

        /// <summary>
        /// Used to tag the reconnection analytics event with a connection type.
        /// </summary>
        internal abstract CommunicationClientType CommunicationClientType { get; }

        private static ILogger<ProcessorTransferManagerBase> Log => BelridorLogging<ProcessorTransferManagerBase>.Log;
    }
}
