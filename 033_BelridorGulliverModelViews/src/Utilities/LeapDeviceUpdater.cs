/*
 * Runs one processor's share of a firmware upgrade over a processor connection: uploading files to
 * its devices, installing them, or attaching to a session that is already running. It turns the
 * processor's status responses into per-device statuses and a remaining-time estimate. Each entry
 * method opens a connection and hands it to a private worker. The worker registers the response
 * URLs it expects in requestUrlToOperationsInfoMap, starts a reader task, a handler task and a
 * ping task, sends its command, and blocks on upgradeOperationWaitHandle. The reader routes each
 * response into a queue that the handler task drains one handler at a time, and a handler, a
 * timeout, an error or SetWaitHandle releases the worker. The worker then cancels and awaits its
 * tasks, and the entry clears the shared state and either reconnects recursively while retries
 * remain or marks unfinished devices as failed.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// This class handles Leap API Flow for Firmware Update Session
    /// </summary>
    [BelridorLogging]
    public class LeapDeviceUpdater : INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// Set only by SetPropertiesForRetryingConnection, after a failed connect or a socket error
        /// in the reader task. Each entry method's finally reads it, clears it and calls the entry
        /// again to reconnect.
        /// </summary>
        private bool shouldRetryConnection = false;
        private readonly ProcessorModelView processorModelView;
        /// <summary>
        /// The devices this instance works on. Status entries naming devices outside this
        /// collection resolve to null in GetMatchedDevice and are ignored, and the final status
        /// sweeps in the entry methods touch only these devices.
        /// </summary>
        private readonly IEnumerable<IPegasusFirmwareUpgradableObject> devicesToUpgrade;
        /// <summary>
        /// Seeded in the constructor by writing the field directly, so no PropertyChanged is raised
        /// for the first value; later updates go through the property.
        /// </summary>
        private double estimatedTimeRemainingInSeconds = 0.0;
        /// <summary>
        /// The ping task sends a request every 30000 ms (30 s). Responses whose URL matches the
        /// ping entry refresh its LastResponseTime, so a live connection keeps that entry from
        /// timing out.
        /// </summary>
        private const int ProcessorPingTimeIntervalInMilliSeconds = 30000;//Time Interval in milliseconds for sending processor ping requests
        /// <summary>
        /// Passed as the timeout to every ReadResponseAsync call in the reader loop: 90000 ms, or
        /// 90 s.
        /// </summary>
        private const int PingResponseTimeOutInMilliSeconds = 90000;
        /// <summary>
        /// No-response limit for the status subscription during upload and resync. If 300000 ms (5
        /// min) pass after its last response, the reader's timeout scan releases the worker.
        /// </summary>
        private const int OperationStatusReadTimeOutInMilliSeconds = 300000;
        /// <summary>
        /// The install worker registers its subscription with this shorter limit instead of the
        /// five-minute one, so an install that goes silent is given up after 30 s.
        /// </summary>
        private const int InstallOperationStatusReadTimeoutInMilliseconds = 30000; //Operation Status should receive some response for begin install command within this time 
        /// <summary>
        /// 2 * 60 * 1000 = 120000 ms (2 min). Used only as the ping entry's no-response timeout in
        /// StartPeriodicPingAsync.
        /// </summary>
        private const double PegasusFirmwareTimeOutInMilliSeconds = 2 * 60 * 1000; // Each Firmware operation should complete within this time (In milliseconds)
        /// <summary>
        /// Backing field for PegasusDeviceUpgradeCategory, written only by
        /// HandleOperationStatusResponseForResync.
        /// </summary>
        private DeviceUpgradeCategory pegasusDeviceUpgradeCategory;
        /// <summary>
        /// Holds the href of the first upload-progress entry in the begin-session response. The
        /// upload finish check requires every status href to contain it. The upload worker clears
        /// it before subscribing and CancelRunningOperations clears it afterwards, so it does not
        /// carry over into another run.
        /// </summary>
        private string OperationStatusHref;
        #endregion
        /// <summary>
        /// Raised for EstimatedTimeRemainingInSeconds and PegasusDeviceUpgradeCategory on whatever
        /// thread changes them, which is often the response handler task rather than the caller's
        /// thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #region Public properties
        /// <summary>
        /// Gets or sets the href of the session created for firmware upgrade operations.
        /// This will be Parsed from the BeginUpgradeSessionResponse.
        /// </summary>
        public string FirmwareSessionHref { get; private set; }

        public ProcessorModelView ProcessorModelView { get { return processorModelView; } }

        /// <summary>
        /// Remaining seconds for listeners. PropertyChanged is raised only when the new double
        /// differs exactly from the stored one, so repeated identical estimates stay silent.
        /// </summary>
        public double EstimatedTimeRemainingInSeconds
        {
            get
            {
                return estimatedTimeRemainingInSeconds;
            }
            set
            {
                if (estimatedTimeRemainingInSeconds != value)
                {
                    estimatedTimeRemainingInSeconds = value;
                    NotifyPropertyChanged(nameof(EstimatedTimeRemainingInSeconds));
                }
            }
        }
        /// <summary>
        /// Set from the priority category in resync status responses. While it is Background, the
        /// resync handler updates the estimate and tracks completion but leaves device statuses and
        /// the manager state alone.
        /// </summary>
        public DeviceUpgradeCategory PegasusDeviceUpgradeCategory
        {
            get
            {
                return pegasusDeviceUpgradeCategory;
            }
            set
            {
                if (pegasusDeviceUpgradeCategory != value)
                {
                    pegasusDeviceUpgradeCategory = value;
                    NotifyPropertyChanged(nameof(PegasusDeviceUpgradeCategory));
                }
            }
        }
        /// <summary>
        /// Outcome of the last blocked operation. Status handlers set UploadComplete or
        /// InstallComplete when they end the wait, and a forwarded user cancel sets
        /// UploadCancelled. ShouldProceedWithInstall requires UploadComplete, and
        /// SendCancelFirmwareUpgradeRequest sends nothing while it is UploadCancelled.
        /// </summary>
        internal PegasusDeviceUpdaterState PegasusDeviceUpdaterState { get; private set; }
        #endregion
        /// <summary>
        /// Counts the connection retries left. Starting from 3, failures one to three each
        /// decrement it and trigger a retry; a fourth failure finds 0 and stops. Only the upload
        /// entry's give-up branch restores it to 3, so install and resync use whatever count is
        /// left.
        /// </summary>
        private int retryAttemptsRemaining = 3;
        /// <summary>
        /// Blocks the worker methods until their operation ends. As an AutoResetEvent it releases
        /// one waiter and then resets itself. Several Set calls before a wait collapse into one
        /// signal, which is why ResetProperties also resets it before a retry.
        /// </summary>
        private readonly EventWaitHandle upgradeOperationWaitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Tells the handler task that responseHandlerQueue has entries. It is set on every enqueue
        /// and reset only under syncObject, when the queue is found empty.
        /// </summary>
        private readonly ManualResetEventSlim operationStatusWaitHandle = new ManualResetEventSlim(false);
        /// <summary>
        /// Maps a request URL to its handler, an optional no-response timeout and its last response
        /// time. OnResponseReceived looks up responses by header URL, and ReadResponsesAsync scans
        /// the entries for timeouts.
        /// </summary>
        private readonly ThreadSafeDictionary<string, PegasusDeviceUpdateOperationResponseHandlerInfo> requestUrlToOperationsInfoMap = new ThreadSafeDictionary<string, PegasusDeviceUpdateOperationResponseHandlerInfo>();
        /// <summary>
        /// Pairs of handler and raw response text. The reader task fills it and the handler task
        /// drains it, so handlers run one at a time in arrival order, off the reading thread.
        /// </summary>
        private readonly Queue<Tuple<Action<string>, string>> responseHandlerQueue = new Queue<Tuple<Action<string>, string>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LeapDeviceUpdater"/> class with the specified processor model view and devices to upgrade.
        /// </summary>
        /// <param name="processorModelView">The processor model view associated with the firmware session.</param>
        /// <param name="devicesToUpgrade">A collection of devices to upgrade</param>
        public LeapDeviceUpdater(ProcessorModelView processorModelView, IEnumerable<IPegasusFirmwareUpgradableObject> devicesToUpgrade)
        {
            this.devicesToUpgrade = devicesToUpgrade;
            this.processorModelView = processorModelView;
            // The first estimate covers the whole device set before any status arrives.
            // UpdateEstimatedTimeRemaining replaces it once upload progress is reported.
            estimatedTimeRemainingInSeconds = Singleton<LeapDeviceUpdateManager>.Instance.GetEstimatedTimeForUpload(devicesToUpgrade);
        }
        /// <summary>
        /// Handles upload firmware file to devices
        /// </summary>
        /// <param name="cancellationTokenSourceUI">cancellation token for user cancel request</param>
        internal void UploadFirmwareFileToDevices(CancellationTokenSource cancellationTokenSourceUI)
        {
            // If the request is already cancelled, the method returns at once without connecting
            // and without changing any device status.
            if (!cancellationTokenSourceUI.IsCancellationRequested)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: UploadFirmwareFileToDevices started for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                try
                {
                    // The connection attempt is not tied to the user's token. Cancellation is
                    // observed later through the worker's local and linked token sources.
                    using (ProcessorLeapClient processorLeapClient = processorModelView.CreateLeapConnection(CancellationToken.None))
                    {
                        if (processorLeapClient.IsConnected)
                        {
                            // Blocks until the upload worker is released by a handler, a timeout,
                            // an error, a task exit or SetWaitHandle.
                            UploadFirmwareFileToDevices(processorLeapClient, cancellationTokenSourceUI);
                        }
                        else
                        {
                            // A connection that reports not connected costs one retry attempt. The
                            // finally below reconnects only if an attempt was still left.
                            SetPropertiesForRetryingConnection();
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort never reconnects, so the finally falls through to marking
                    // unfinished uploads as failed.
                    shouldRetryConnection = false;
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    // Clears the URL map, the handler queue and both events before deciding on a
                    // retry, so a new attempt starts with no stale handlers and no leftover
                    // signal.
                    ResetProperties();
                    if (shouldRetryConnection)
                    {
                        Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: UploadFirmwareFileToDevices retrying connection for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                        shouldRetryConnection = false;
                        // Each retry is a nested call that runs its own finally.
                        // retryAttemptsRemaining bounds how deep the nesting can go.
                        UploadFirmwareFileToDevices(cancellationTokenSourceUI);
                    }
                    else
                    {
                        // Reached once no retry is pending, whether or not the upload succeeded,
                        // so the retry budget and the shown estimate are reset here.
                        retryAttemptsRemaining = 3;
                        EstimatedTimeRemainingInSeconds = 0;
                        // Every device whose status is not upload-completed is marked
                        // FileUploadFailed, including devices the processor never reported.
                        // ShouldProceedWithInstall later needs at least one completed device.
                        UpdateStatus(devicesToUpgrade.Where(device => !device.DeviceFirmwareStatus.IsFileUploadCompleted()), DeviceFirmwareStatusEnum.FileUploadFailed);
                    }
                }
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: UploadFirmwareFileToDevices ended for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
        }

        /// <summary>
        /// Handles install firmware in devices
        /// </summary>
        /// <param name="firmwareHref">Firmware path</param>
        /// <param name="cancellationTokenSourceUI">cancellation token for user cancel request</param>
        internal void InstallFirmwareInDevices(string firmwareHref, CancellationTokenSource cancellationTokenSourceUI)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: InstallFirmwareInDevices started for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            // The gate checks PegasusDeviceUpdaterState, the href and the device statuses. If any
            // check fails, nothing is sent and the else branch sets every device to
            // InstallationFailed, including devices whose upload completed.
            if (ShouldProceedWithInstall(firmwareHref))
            {
                try
                {
                    using (ProcessorLeapClient processorLeapClient = processorModelView.CreateLeapConnection(CancellationToken.None))
                    {
                        if (processorLeapClient.IsConnected)
                        {
                            InstallFirmwareInDevices(processorLeapClient, firmwareHref, cancellationTokenSourceUI);
                        }
                        else
                        {
                            // Uses the same retry accounting as the upload entry. There is no
                            // ThreadAbortException branch here, so every exception goes to the
                            // general log.
                            SetPropertiesForRetryingConnection();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    ResetProperties();
                    if (shouldRetryConnection)
                    {
                        Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: InstallFirmwareInDevices retrying connection for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                        shouldRetryConnection = false;
                        // The retry calls this same entry again, so ShouldProceedWithInstall is
                        // checked again. ResetProperties leaves PegasusDeviceUpdaterState alone,
                        // so the retry passes only while it is still UploadComplete.
                        InstallFirmwareInDevices(firmwareHref, cancellationTokenSourceUI);
                    }
                    else
                    {
                        // Devices whose install has not ended when no retry is pending are marked
                        // ValidationTimedOut, not InstallationFailed.
                        UpdateStatus(devicesToUpgrade.Where(device => !device.DeviceFirmwareStatus.HasInstallationEnded()), DeviceFirmwareStatusEnum.ValidationTimedOut);
                    }
                }
            }
            else
            {
                // The gate failed, so all devices are set to InstallationFailed, including those
                // whose upload succeeded.
                UpdateStatus(devicesToUpgrade, DeviceFirmwareStatusEnum.InstallationFailed);
            }
            Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: InstallFirmwareInDevices ended for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
        }

        /// <summary>
        /// Handles device upgrade resync with Moco processor
        /// </summary>
        /// <param name="cancellationTokenSourceUI">cancellation token for user cancel request</param>
        internal void ReSyncDeviceUpgrade(CancellationTokenSource cancellationTokenSourceUI)
        {
            // An already cancelled request neither connects nor changes device statuses.
            if (!cancellationTokenSourceUI.IsCancellationRequested)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReSyncDeviceUpgrade started for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                try
                {
                    using (ProcessorLeapClient processorLeapClient = processorModelView.CreateLeapConnection(CancellationToken.None))
                    {
                        if (processorLeapClient.IsConnected)
                        {
                            // A session href known from an earlier call is reused. Otherwise the
                            // first session the processor lists is adopted. If there is none, no
                            // resync worker runs.
                            if (string.IsNullOrEmpty(FirmwareSessionHref))
                            {
                                FirmwareUpdateSessionInformation firmwareUpdateSessionInformation = GetActiveFirmwareUpdateSession(processorLeapClient);
                                if (firmwareUpdateSessionInformation != null)
                                {
                                    FirmwareSessionHref = firmwareUpdateSessionInformation.href;
                                }
                            }
                            if (!string.IsNullOrEmpty(FirmwareSessionHref))
                            {
                                Singleton<LeapDeviceUpdateManager>.Instance.UpdateDeviceDefinition(processorModelView, processorLeapClient);
                                ReSyncDeviceUpgrade(processorLeapClient, cancellationTokenSourceUI);
                            }
                            // The processor is marked Responding whenever the connection opened,
                            // whether or not a session was found.
                            processorModelView.ProcessorResponseState = DeviceResponseStateEnum.Responding;
                        }
                        else
                        {
                            // A failed connect here only marks the processor NotResponding and
                            // does not call SetPropertiesForRetryingConnection. Socket errors in
                            // the reader task can still request a retry.
                            processorModelView.ProcessorResponseState = DeviceResponseStateEnum.NotResponding;
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    shouldRetryConnection = false;
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    ResetProperties();
                    if (shouldRetryConnection)
                    {
                        Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReSyncDeviceUpgrade retrying connection for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                        shouldRetryConnection = false;
                        ReSyncDeviceUpgrade(cancellationTokenSourceUI);
                    }
                    else if (!cancellationTokenSourceUI.IsCancellationRequested)
                    {
                        // Skipped after a user cancel. Otherwise every device that is not
                        // successful, not started and not upload-completed is marked
                        // InstallationFailed.
                        UpdateStatus(devicesToUpgrade.Where(device => !device.DeviceFirmwareStatus.IsUpgradeSuccessfulOrNotStartedOrUploadCompleted()), DeviceFirmwareStatusEnum.InstallationFailed);
                    }
                }
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReSyncDeviceUpgrade ended for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
        }
        /// <summary>
        /// Runs the install worker on a fresh connection without the ShouldProceedWithInstall gate.
        /// Only an empty firmwareHref stops it, and PegasusDeviceUpdaterState is not checked on
        /// this first attempt.
        /// </summary>
        internal void ResyncDeviceInstall(string firmwareHref, CancellationTokenSource cancellationTokenSourceUI)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ResyncDeviceInstall started for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            if (!string.IsNullOrEmpty(firmwareHref))
            {

                try
                {
                    using (ProcessorLeapClient processorLeapClient = processorModelView.CreateLeapConnection(CancellationToken.None))
                    {
                        if (processorLeapClient.IsConnected)
                        {
                            // Uses the same private install worker as InstallFirmwareInDevices.
                            InstallFirmwareInDevices(processorLeapClient, firmwareHref, cancellationTokenSourceUI);
                        }
                        else
                        {
                            SetPropertiesForRetryingConnection();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    ResetProperties();
                    if (shouldRetryConnection)
                    {
                        Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ResyncDeviceInstall retrying connection for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                        shouldRetryConnection = false;
                        // The retry goes through InstallFirmwareInDevices, not back into this
                        // method. It is therefore subject to ShouldProceedWithInstall and ends
                        // with that method's ValidationTimedOut sweep.
                        InstallFirmwareInDevices(firmwareHref, cancellationTokenSourceUI);
                    }
                    else
                    {
                        // Marks as InstallationFailed only devices that are neither successful nor
                        // not started. The empty-href branch below uses the same filter.
                        UpdateStatus(devicesToUpgrade.Where(device => !device.DeviceFirmwareStatus.IsUpgradeSuccessfulOrNotStarted()), DeviceFirmwareStatusEnum.InstallationFailed);
                    }
                }
            }
            else
            {
                Log.LogWarning("Pegasus Firmware Upgrade | GUI did not send install command because either firmware session href is not received or file upload is failed for all the devices on the processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                UpdateStatus(devicesToUpgrade.Where(device => !device.DeviceFirmwareStatus.IsUpgradeSuccessfulOrNotStarted()), DeviceFirmwareStatusEnum.InstallationFailed);
            }
            Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ResyncDeviceInstall ended for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
        }
        /// <summary>
        /// Sends cancel firmware upgrade request to processor
        /// </summary>
        internal void SendCancelFirmwareUpgradeRequest()
        {
            // Sends nothing when an upload or resync worker already forwarded a cancel (state
            // UploadCancelled) or when no session href is known.
            if (PegasusDeviceUpdaterState != PegasusDeviceUpdaterState.UploadCancelled && !string.IsNullOrWhiteSpace(FirmwareSessionHref))
            {
                using (ProcessorLeapClient processorLeapClient = processorModelView.CreateLeapConnection(CancellationToken.None))
                {
                    if (processorLeapClient.IsConnected)
                    {
                        // Opens a separate connection just for this request. The send is started
                        // without waiting for it to complete.
                        processorLeapClient.SendRequestAsync(LeapCommandRequestProvider.GetCancelUpgradeRequest(FirmwareSessionHref)).ConfigureAwait(false);
                    }
                }
            }
        }
        /// <summary>
        /// Starts periodic ping task once connected to processor
        /// </summary>
        /// <param name="processorLeapClient">connection</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>task</returns>
        private Task StartPeriodicPingAsync(ProcessorLeapClient processorLeapClient, CancellationToken cancellationToken)
        {
            // Registers the ping URL with a timeout and no handler. Ping responses only refresh
            // LastResponseTime; if none matches for 120000 ms, the reader's timeout scan releases
            // the worker. Any earlier entry for the same URL is overwritten.
            requestUrlToOperationsInfoMap[@"/server/status/ping"] = new PegasusDeviceUpdateOperationResponseHandlerInfo(PegasusFirmwareTimeOutInMilliSeconds);
            // Runs until the combined token is cancelled. The worker cancels it by cancelling its
            // local source in CancelRunningOperations.
            return processorLeapClient.StartPeriodicPingAsync(TimeSpan.FromMilliseconds(ProcessorPingTimeIntervalInMilliSeconds), cancellationToken);
        }

        /// <summary>
        /// subscribes to operation status with the handler passed
        /// </summary>
        /// <param name="processorLeapClient">connection</param>
        /// <param name="responseHandler">handler to be called after response is received for this subscription</param>
        /// <param name="timeout">specifies wait in milliseconds after which processing of retying or cancelling attempts should be stopped </param>
        private void SendSubscribeOperationStatusCommand(ProcessorLeapClient processorLeapClient, Action<string> responseHandler, int timeout)
        {
            // The request URL is the map key, so a subscription entry from an earlier phase is
            // replaced by this phase's handler and timeout.
            LeapCommandRequest getSubscribeOpStatusCommandRequest = LeapCommandRequestProvider.GetSusbscribeOperationStatusCommandRequest();
            requestUrlToOperationsInfoMap[getSubscribeOpStatusCommandRequest.Header.Url] = new PegasusDeviceUpdateOperationResponseHandlerInfo(responseHandler, timeout);
            // Sent without waiting for completion; the responses come back through
            // ReadResponsesAsync and OnResponseReceived.
            processorLeapClient.SendRequestAsync(getSubscribeOpStatusCommandRequest).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends Begin Firmware upload command for available devices
        /// </summary>
        /// <param name="processorLeapClient">connection with processor</param>
        private void SendBeginFirmwareUpgradeCommand(ProcessorLeapClient processorLeapClient)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | Sending Begin Firmware Upgrade Command");
            // One begin-session request carries the serial numbers of all devices in this
            // instance.
            LeapCommandRequest beginFwUpgradeSessionRequest = LeapCommandRequestProvider.GetBeginFirmwareUpdateSessionCommandRequest(devicesToUpgrade.Select(device => device.SerialNumber.ToString()));
            // Registered before the request is sent, so the first response can already find its
            // handler.
            requestUrlToOperationsInfoMap[beginFwUpgradeSessionRequest.Header.Url] = new PegasusDeviceUpdateOperationResponseHandlerInfo(HandleBeginFirmwareCommandResponse);
            processorLeapClient.SendRequestAsync(beginFwUpgradeSessionRequest).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends Install Firmware upload command for available devices
        /// </summary>
        /// <param name="processorLeapClient">connection with processor</param>
        /// <param name="firmwareHref">firmware href</param>
        private void SendInstallFirmwareCommand(ProcessorLeapClient processorLeapClient, string firmwareHref)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | Sending Install Firmware Upgrade Command, FirmwareHref: {FirmwareHref}", firmwareHref);
            // OnResponseReceived drops the install handler after one response when the response
            // URL equals GetInstallFirmwareCommandUrl(FirmwareSessionHref).
            LeapCommandRequest installFirmwareRequest = LeapCommandRequestProvider.GetInstallFirmwareCommandRequest(firmwareHref);
            requestUrlToOperationsInfoMap[installFirmwareRequest.Header.Url] = new PegasusDeviceUpdateOperationResponseHandlerInfo(HandleInstallFirmwareCommandResponse);
            processorLeapClient.SendRequestAsync(installFirmwareRequest).ConfigureAwait(false);
        }
        /// <summary>
        /// Reads asynchronous responses
        /// </summary>
        /// <param name="processorLeapClient">connection with processor</param>
        /// <param name="cancellationTokenSourceLocal">local cancellation token source</param>
        /// <param name="cancellationTokenSourceUI">cancellation token for user cancel request</param>
        /// <returns>task</returns>
        private Task ReadResponsesAsync(ProcessorLeapClient processorLeapClient, CancellationTokenSource cancellationTokenSourceLocal, CancellationTokenSource cancellationTokenSourceUI)
        {
            // Runs on the thread pool. It ends on a user cancel, a local cancel, a stale
            // registered operation or any exception. Every exit sets upgradeOperationWaitHandle in
            // the finally, so the worker is never left blocked after reading stops.
            return Task.Run(async () =>
            {
                try
                {
                    // The same builder is passed to every read in the loop.
                    StringBuilder responseSB = new StringBuilder();
                    while (!cancellationTokenSourceUI.IsCancellationRequested && !cancellationTokenSourceLocal.IsCancellationRequested)
                    {
                        string responseString = await processorLeapClient.ReadResponseAsync(responseSB, PingResponseTimeOutInMilliSeconds, cancellationTokenSourceLocal);
                        // Dispatches the response by URL into the handler queue. This thread never
                        // runs handlers itself.
                        OnResponseReceived(responseString);
                        {
                            // The timeout scan runs only after a read returns, and it iterates
                            // over a snapshot so handlers can change the map meanwhile. Entries
                            // without a timeout are never stale. For example, a subscription with
                            // 300000 ms whose last response came at t is stale on the first read
                            // that returns after t + 300 s.
                            foreach (var info in requestUrlToOperationsInfoMap.ToList())
                            {
                                if (info.Value.TimeOutInMilliSeconds.HasValue && info.Value.LastResponseTime.AddMilliseconds(info.Value.TimeOutInMilliSeconds.Value) < DateTime.Now)
                                {
                                    Log.LogInformation("class: LeapDeviceUpdater | ReadResponsesAsync | operation {OperationKey} last recieved a response at {LastResponseTime} and has waited more than {TimeOutMilliseconds} milliseconds for another. Ending Execution.", info.Key, info.Value.LastResponseTime, info.Value.TimeOutInMilliSeconds.Value);
                                    Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReadResponsesAsync, setting wait handle to move execution further for processor: {ProcessorPath} as response not received for processor in expected time", processorModelView.FullPathWithoutRootArea);
                                    // Releasing the worker here starts its cleanup. The finally
                                    // then sets the handle again, and the AutoResetEvent absorbs
                                    // the second signal.
                                    upgradeOperationWaitHandle.Set();
                                    Log.LogInformation("Execution completed for Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReadResponsesAsync");
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (TaskCanceledException e)
                {
                    Log.LogError(e, "ReadResponsesAsync Task Cancelled");
                }
                catch (SocketException e)
                {
                    Log.LogError(e);
                    // A socket error requests a reconnect. That uses one retry attempt and blocks
                    // this pool thread for five seconds first.
                    SetPropertiesForRetryingConnection();
                }
                catch (System.IO.IOException e)
                {
                    Log.LogError(e);
                    // Only an IOException caused by a socket error requests a reconnect. Other IO
                    // errors just end the reader.
                    if (e.InnerException != null && e.InnerException is SocketException)
                    {
                        SetPropertiesForRetryingConnection();
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReadResponsesAsync, setting wait handle to move execution further for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                    upgradeOperationWaitHandle.Set();
                    Log.LogInformation("Execution completed for Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: ReadResponsesAsync");
                }
            });
        }

        /// <summary>
        /// Handles responses asynchronously
        /// </summary>
        /// <param name="cancellationTokenSourceCombined">cancellation token source</param>
        /// <returns>task</returns>
        private Task HandleResponsesAsync(CancellationTokenSource cancellationTokenSourceCombined)
        {
            // The only consumer of responseHandlerQueue. It sleeps on operationStatusWaitHandle,
            // runs at most one handler per wake, and checks the queue again afterwards.
            return Task.Run(() =>
            {
                try
                {
                    while (!cancellationTokenSourceCombined.IsCancellationRequested)
                    {
                        // Throws OperationCanceledException when the combined token is cancelled,
                        // which ends the loop through the catch below.
                        operationStatusWaitHandle.Wait(cancellationTokenSourceCombined.Token);
                        // Takes at most one entry per pass. If more remain, the event stays set
                        // and the next Wait returns at once.
                        Tuple<Action<string>, string> tuple = null;
                        lock (syncObject)
                        {
                            if (responseHandlerQueue.Any())
                            {
                                tuple = responseHandlerQueue.Dequeue();
                            }
                        }
                        if (tuple != null)
                        {
                            Action<string> responseHandler = tuple.Item1;
                            responseHandler.Invoke(tuple.Item2);
                        }
                        // The check and the reset use the same lock as the enqueue-and-set in
                        // OnResponseReceived. A response queued between them therefore cannot be
                        // left in the queue with the event reset.
                        lock(syncObject)
                        {
                            if (!responseHandlerQueue.Any())
                            {
                                operationStatusWaitHandle.Reset();
                            }
                        }
                    }
                }
                catch (TaskCanceledException e)
                {
                    Log.LogError(e, "HandleResponsesAsync Task Cancelled");
                }
                catch (OperationCanceledException e)
                {
                    Log.LogError(e, "HandleResponsesAsync Operation Cancelled");
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }
                finally
                {
                    Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: HandleResponsesAsync, setting wait handle to move execution further for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                    // Like the reader, this task releases the worker whenever it stops for any
                    // reason.
                    upgradeOperationWaitHandle.Set();
                    Log.LogInformation("Execution completed for Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: HandleResponsesAsync");
                }
            });
        }

        /// <summary>
        /// set itered connection to true + set attempts
        /// </summary>
        private void SetPropertiesForRetryingConnection()
        {
            // At 0 nothing happens, so shouldRetryConnection keeps its value and the entry's
            // finally does not retry.
            if (retryAttemptsRemaining > 0)
            {
                retryAttemptsRemaining--;
                shouldRetryConnection = true;
                // Blocks the calling thread for 5000 ms before a retry can start.
                Task.Delay(5000).Wait();// This is only for server to close connection in case this current client is closed
            }
        }

        /// <summary>
        /// Processes the response after an on Response is received and update processor state
        /// </summary>
        /// <param name="responseString"></param>
        private void OnResponseReceived(string responseString)
        {
            // Empty text is skipped. A response whose header URL is not registered is ignored
            // completely, including for timeout bookkeeping.
            if (!string.IsNullOrEmpty(responseString))
            {
                LeapCommandResponse leapCommandResponse = ProcessorLeapClient.DeserializeResponse<LeapCommandResponse>(responseString);
                if (leapCommandResponse != null && leapCommandResponse.Header != null && leapCommandResponse.Header.Url != null && requestUrlToOperationsInfoMap.ContainsKey(leapCommandResponse.Header.Url))
                {
                    PegasusDeviceUpdateOperationResponseHandlerInfo info = requestUrlToOperationsInfoMap[leapCommandResponse.Header.Url];
                    // Any matching response, even one with no handler such as a ping, counts as
                    // activity for the timeout scan.
                    info.LastResponseTime = DateTime.Now;

                    // The handler is read before it may be cleared below, so the response that
                    // triggers the clearing is still handled.
                    Action<string> responseHandler = info.OperationResponseHandler;
                    if (null != responseHandler)
                    {
                        /// This is intentionally and will only work for Begin Firmware Upgrade command responses.
                        /// Delay the octogon response handler assignment for firmware session updatte in another response (which has Content = OneFirmwareUpdateSessionDefinition)
                        /// then remove the response handler so that response handler doesn't get called again for subsequent octogons.

                        if (leapCommandResponse.Header.MessageBodyType == "OneFirmwareUpdateSessionDefinition" ||
                            leapCommandResponse.Header.Url == LeapCommandRequestProvider.GetInstallFirmwareCommandUrl(FirmwareSessionHref))
                        {
                            // Clearing the handler on the entry keeps the URL tracked for
                            // timeouts, while later responses to it reach no handler.
                            info.OperationResponseHandler = null;
                        }
                        // Enqueue and set happen under syncObject to pair with the check-and-reset
                        // in HandleResponsesAsync.
                        lock (syncObject)
                        {
                            responseHandlerQueue.Enqueue(new Tuple<Action<string>, string>(responseHandler, responseString));
                            operationStatusWaitHandle.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles Response of subscribe operation status command for firmware file upload
        /// </summary>
        /// <param name="leapResponse">response</param>
        private void HandleOperationStatusResponseForFileUpload(string leapResponse)
        {
            // Handles upload-phase status responses: updates the estimate and device statuses,
            // then decides whether the upload phase is over.
            OperationStatusCommandResponse operationStatusCommandResponse = ProcessorLeapClient.DeserializeResponse<OperationStatusCommandResponse>(leapResponse);
            // Starts true, so an unparsable response or one with a status code other than 200 or
            // 204 ends the upload phase.
            bool shouldEndExecution = true;
            if (IsOperationStatusResponseValid(operationStatusCommandResponse))
            {
                UpdateEstimatedTimeRemaining(operationStatusCommandResponse);
                foreach (Tuple<IPegasusFirmwareUpgradableObject, string> progressMap in GetProgressStatus(operationStatusCommandResponse, GetFirmwareUploads))
                {
                    UpdateFileUploadProgress(progressMap.Item1, progressMap.Item2);
                }
                // Only a valid response can keep the wait going, and only while some status is
                // still unfinished.
                shouldEndExecution = IsOperationStatusCommandResponseFinishedForUpload(operationStatusCommandResponse);
            }
            if (shouldEndExecution)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method : HandleOperationStatusResponseForFileUpload | Operation status completed for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                // Set on every end, including an end caused by an invalid response. The install
                // gate separately requires at least one device to have finished uploading.
                PegasusDeviceUpdaterState = PegasusDeviceUpdaterState.UploadComplete;
                upgradeOperationWaitHandle.Set();
            }
        }

        /// <summary>
        /// Validates Operation Status if its completed for upload operation
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        /// <returns>operation completed or not</returns>
        private bool IsOperationStatusCommandResponseFinishedForUpload(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // True only when the status list exists and every status has no install details, has
            // an href containing OperationStatusHref, and is finished. An empty list gives true; a
            // null OperationStatusHref makes any non-empty list false.
            return ValidateOperationStatus(operationStatusCommandResponse) &&
                operationStatusCommandResponse.Body.OperationStatuses.All(operationStatus => (operationStatus.DeviceFirmwareInstalls == null) && !string.IsNullOrEmpty(OperationStatusHref) && operationStatus.href.Contains(OperationStatusHref) && OperationStatusResult.IsOperationFinished(operationStatus.Status));
        }

        /// <summary>
        /// Validates Operation Status if its completed for upload operation on Resync
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        /// <returns>operation completed or not</returns>
        private bool IsOperationStatusCommandResponseFinishedForUploadResync(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // Resync form of the upload check, without href matching. The resync worker sends no
            // begin command that could set OperationStatusHref.
            return ValidateOperationStatus(operationStatusCommandResponse) ? 
                operationStatusCommandResponse.Body.OperationStatuses.All(operationStatus => (operationStatus.DeviceFirmwareInstalls == null)  && OperationStatusResult.IsOperationFinished(operationStatus.Status)) : false;
        }

        /// <summary>
        /// Validates Operation Status if its completed for install operation
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        /// <returns>operation completed or not</returns>
        private bool IsOperationStatusCommandResponseFinishedForInstall(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // Install counterpart of the upload check: every status must lack upload details, have
            // an href containing OperationStatusHref, and be finished.
            return ValidateOperationStatus(operationStatusCommandResponse) &&
                operationStatusCommandResponse.Body.OperationStatuses.All(operationStatus => (operationStatus.DeviceFirmwareUploads == null) && !string.IsNullOrEmpty(OperationStatusHref) && operationStatus.href.Contains(OperationStatusHref) && OperationStatusResult.IsOperationFinished(operationStatus.Status));
        }

        /// <summary>
        /// Validates Operation Status if its completed for install operation on Resync
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        /// <returns>operation completed or not</returns>
        private bool IsOperationStatusCommandResponseFinishedForInstallResync(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // Resync install check without href matching. As with the other checks, an empty
            // status list counts as finished.
            return ValidateOperationStatus(operationStatusCommandResponse) ?
                operationStatusCommandResponse.Body.OperationStatuses.All(operationStatus => (operationStatus.DeviceFirmwareUploads == null) && OperationStatusResult.IsOperationFinished(operationStatus.Status)) : false;
        }

        /// <summary>
        /// Validate operation status
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status</param>
        /// <returns>true/false</returns>
        private bool ValidateOperationStatus(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // True when the response, its body and its status list all exist. The finish checks
            // call it before enumerating the list.
            return operationStatusCommandResponse?.Body?.OperationStatuses != null;
        }

        /// <summary>
        /// checks if operation status response is valid or not
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status command response</param>
        /// <returns>true or false</returns>
        private bool IsOperationStatusResponseValid(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // Checks only the header and its status code. A valid response may still have no body,
            // which the progress helpers tolerate.
            return operationStatusCommandResponse != null && operationStatusCommandResponse.Header != null &&
                    (operationStatusCommandResponse.Header.StatusCode == "200 OK" || operationStatusCommandResponse.Header.StatusCode == "204 NoContent");
        }

        /// <summary>
        /// gets device which matches href
        /// </summary>
        /// <param name="deviceHref">device href</param>
        /// <returns>device</returns>
        private IPegasusFirmwareUpgradableObject GetMatchedDevice(HyperReference deviceHref)
        {
            IPegasusFirmwareUpgradableObject matchedDevice = null;
            // Resolves the href to a serial number through the manager's shared map, then looks
            // for that serial among this instance's devices. An unknown href, or a device that
            // belongs to another updater, gives null.
            if (deviceHref != null && !string.IsNullOrEmpty(deviceHref.href) && Singleton<LeapDeviceUpdateManager>.Instance.DeviceHrefToSerialNumberMap.ContainsKey(deviceHref.href))
            {
                matchedDevice = devicesToUpgrade.FirstOrDefault(device => device.SerialNumber == Singleton<LeapDeviceUpdateManager>.Instance.DeviceHrefToSerialNumberMap[deviceHref.href]);
            }
            return matchedDevice;
        }

        /// <summary>
        /// checks if processor has app firmware for the device type or not
        /// </summary>
        /// <param name="device">device</param>
        private bool IsAppFirmwareMissingOnProcessor(IPegasusFirmwareUpgradableObject device)
        {
            // True when the device has OS firmware content whose AvailableForUpload is null. Used
            // only to explain a failed upload in the log.
            return device.FirmwareContent != null && device.FirmwareContent.OS != null && device.FirmwareContent.OS.AvailableForUpload == null;
        }

        /// <summary>
        /// checks if processor has boot firmware for the device type or not
        /// </summary>
        /// <param name="device">device</param>
        private bool IsBootFirmwareMissingOnProcessor(IPegasusFirmwareUpgradableObject device)
        {
            // Boot counterpart of the OS check above, also used only for logging.
            return device.FirmwareContent != null && device.FirmwareContent.Boot != null && device.FirmwareContent.Boot.AvailableForUpload == null;
        }

        /// <summary>
        /// Handles Response of subscribe operation status command for firmware install 
        /// </summary>
        /// <param name="leapResponse">response</param>
        private void HandleOperationStatusResponseForInstall(string leapResponse)
        {
            OperationStatusCommandResponse operationStatusCommandResponse= ProcessorLeapClient.DeserializeResponse<OperationStatusCommandResponse>(leapResponse);
            // As with uploads, an unparsable or non-200/204 response ends the install phase.
            bool shouldEndExecution = true;
            if (IsOperationStatusResponseValid(operationStatusCommandResponse))
            {
                foreach (Tuple<IPegasusFirmwareUpgradableObject, string> progressMap in GetProgressStatus(operationStatusCommandResponse, GetFirmwareInstalls))
                {
                    UpdateInstallProgress(progressMap.Item1, progressMap.Item2);
                }
                shouldEndExecution = IsOperationStatusCommandResponseFinishedForInstall(operationStatusCommandResponse);
            }
            if (shouldEndExecution)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method : HandleOperationStatusResponseForInstall | Operation status completed for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                // InstallComplete is recorded on every end of the install phase, valid response or
                // not.
                PegasusDeviceUpdaterState = PegasusDeviceUpdaterState.InstallComplete;
                upgradeOperationWaitHandle.Set();
            }
        }

        /// <summary>
        /// Handles status responses while resyncing. It infers whether the session is uploading or
        /// installing from the progress details in the response, updates the category, the estimate
        /// and the device statuses, and ends once all statuses are finished.
        /// </summary>
        private void HandleOperationStatusResponseForResync(string leapResponse)
        {
            OperationStatusCommandResponse operationStatusCommandResponse = ProcessorLeapClient.DeserializeResponse<OperationStatusCommandResponse>(leapResponse);
            bool shouldEndExecution = true;
            if (IsOperationStatusResponseValid(operationStatusCommandResponse))
            {
                if (operationStatusCommandResponse.Body != null && operationStatusCommandResponse.Body.OperationStatuses != null)
                {
                    //It may populate multiple priority in a single response then breaking out after first iteration
                    foreach (OperationStatus operationStatus in operationStatusCommandResponse.Body.OperationStatuses)
                    {
                        // For example, categories [Background, Normal] set Background, then
                        // Normal, and stop. [Background, Background] leave Background. An empty
                        // list leaves the category unchanged.
                        if (operationStatus.Priority != null && operationStatus.Priority.Category == DeviceUpgradeCategory.Background.ToString())
                        {
                            Log.LogInformation("HandleOperationStatusResponseForResync | Operation Status Priority: {PriorityCategory}",operationStatus.Priority.Category.ToString());
                            PegasusDeviceUpgradeCategory = DeviceUpgradeCategory.Background;
                        }
                        else
                        {
                            PegasusDeviceUpgradeCategory = DeviceUpgradeCategory.Normal;
                            break;
                        }
                    }
                }
                // Any upload detail that maps to one of this instance's devices selects the upload
                // branch; otherwise the install branch runs.
                var tupleList = GetProgressStatus(operationStatusCommandResponse, GetFirmwareUploads);
                if (tupleList.Any())
                {
                    // The estimate is updated even for Background sessions, although device
                    // statuses are not.
                    UpdateEstimatedTimeRemaining(operationStatusCommandResponse);
                    Log.LogInformation("HandleOperationStatusResponseForResync Upload | PegasusDeviceUpgradeCategory: {UpgradeCategory}", this.PegasusDeviceUpgradeCategory.ToString());
                    if (!this.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Background))
                    {
                        // Sets the shared manager state. That state decides below whether the end
                        // counts as upload or install completion.
                        Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.UploadingFirmware;
                        foreach (Tuple<IPegasusFirmwareUpgradableObject, string> progressMap in tupleList)
                        {
                            UpdateFileUploadProgress(progressMap.Item1, progressMap.Item2);
                        }
                    }
                    // Whether the phase is finished is judged over all statuses, not only those
                    // naming matched devices.
                    shouldEndExecution = IsOperationStatusCommandResponseFinishedForUploadResync(operationStatusCommandResponse);
                }
                else
                {
                    Log.LogInformation("HandleOperationStatusResponseForResync Install | PegasusDeviceUpgradeCategory: {UpgradeCategory}", this.PegasusDeviceUpgradeCategory.ToString());
                    tupleList = GetProgressStatus(operationStatusCommandResponse, GetFirmwareInstalls);
                    if (tupleList.Any())
                    {
                        if (!this.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Background)) {
                            Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.InstallingFirmware;
                            foreach (Tuple<IPegasusFirmwareUpgradableObject, string> progressMap in tupleList)
                            {
                                UpdateInstallProgress(progressMap.Item1, progressMap.Item2);
                            }
                        }
                    }
                    // Runs even when no install detail matched. A response with neither kind of
                    // detail can therefore end the resync if all its statuses are finished and
                    // carry no upload details.
                    shouldEndExecution = IsOperationStatusCommandResponseFinishedForInstallResync(operationStatusCommandResponse);
                }
            }
            if (shouldEndExecution)
            {
                // UploadComplete only when the shared manager state is UploadingFirmware,
                // otherwise InstallComplete. A Background session never sets that state, so it is
                // classified by whatever value the manager held before.
                PegasusDeviceUpdaterState = Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.UploadingFirmware ? PegasusDeviceUpdaterState.UploadComplete : PegasusDeviceUpdaterState.InstallComplete;
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method : HandleOperationStatusResponseForResync | Operation status completed for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                upgradeOperationWaitHandle.Set();
            }
        }

        /// <summary>
        /// Updates file upload progress status for device
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="progressStatus">progress status to set</param>
        private void UpdateFileUploadProgress(IPegasusFirmwareUpgradableObject device, string progressStatus)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | File upload operation Status : {ProgressStatus} received for device : {DevicePath} assigned on processor : {ProcessorPath}", progressStatus, device.FullPathWithoutRootArea, processorModelView.FullPathWithoutRootArea);
            // Status strings other than InProgress, Complete and Failed are logged but leave the
            // device status unchanged.
            if (progressStatus == "InProgress")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.FileUploadInProgress;
            }
            else if (progressStatus == "Complete")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.FileUploadCompleted;
            }
            else if (progressStatus == "Failed")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.FileUploadFailed;
                // The two missing-firmware checks run independently, so one failed device can log
                // both warnings.
                if (IsAppFirmwareMissingOnProcessor(device))
                {
                    Log.LogWarning("Pegasus Firmware Upgrade | File upload operation status : {ProgressStatus} received for device : {DevicePath} assigned on processor : {ProcessorPath} because processor does not have app firmware for the device type: {DeviceClassType}", progressStatus, device.FullPathWithoutRootArea, processorModelView.FullPathWithoutRootArea, device.DeviceClassType);
                }
                if (IsBootFirmwareMissingOnProcessor(device))
                {
                    Log.LogWarning("Pegasus Firmware Upgrade | File upload operation status : {ProgressStatus} received for device : {DevicePath} assigned on processor : {ProcessorPath} because processor does not have boot firmware for the device type: {DeviceClassType}", progressStatus, device.FullPathWithoutRootArea, processorModelView.FullPathWithoutRootArea, device.DeviceClassType);
                }
            }
        }

        /// <summary>
        /// Updates install progress status for device
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="progressStatus">progress status to set</param>
        private void UpdateInstallProgress(IPegasusFirmwareUpgradableObject device, string progressStatus)
        {
            Log.LogInformation("Pegasus Firmware Upgrade | Install firmware operation status : {ProgressStatus} received for device : {DevicePath} assigned on processor : {ProcessorPath}", progressStatus, device.FullPathWithoutRootArea, processorModelView.FullPathWithoutRootArea);
            // Install counterpart of the upload mapping. Other status strings are logged and
            // otherwise ignored.
            if (progressStatus == "InProgress")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.InstallationInProgress;
            }
            else if (progressStatus == "Complete")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.InstallationCompleted;
            }
            else if (progressStatus == "Failed")
            {
                device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.InstallationFailed;
            }
        }


        /// <summary>
        /// Handles response of Begin Firmware Upgrade command
        /// </summary>
        /// <param name="leapResponse">response of begin firmware upgrade command</param>
        private void HandleBeginFirmwareCommandResponse(string leapResponse)
        {
            // Handles the begin-session response. An accepted response with a session href keeps
            // the worker waiting and leaves the end of the upload to the status subscription. Any
            // other outcome releases the worker at once.
            BeginFirmwareUpdateSessionCommandResponse beginFirmwareUpdateSessionCommandResponse;
            bool shouldEndExecution = true;
            beginFirmwareUpdateSessionCommandResponse = ProcessorLeapClient.DeserializeResponse<BeginFirmwareUpdateSessionCommandResponse>(leapResponse);
            if (beginFirmwareUpdateSessionCommandResponse != null)
            {
                // Accepted means 202 Accepted or 200 OK together with a non-empty session href.
                // Anything else is logged as an error.
                if ((beginFirmwareUpdateSessionCommandResponse.Header.StatusCode == "202 Accepted" || beginFirmwareUpdateSessionCommandResponse.Header.StatusCode == "200 OK") &&
                    beginFirmwareUpdateSessionCommandResponse.Body != null &&
                    beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession != null && !string.IsNullOrEmpty(beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession.href))
                {
                    shouldEndExecution = false;
                    Log.LogInformation("Pegasus Firmware Upgrade | Intermediate response received for begin firmware upgrade session command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                    //Store FirmwareSessionHref
                    FirmwareSessionHref = beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession.href;
                    //Store OperationStatusHref
                    List<HyperReference> DeviceFirmwareUploadProgress = beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession.DeviceFirmwareUploadProgress;
                    // Only the first upload-progress href is kept. If none arrives,
                    // OperationStatusHref stays null and the upload finish check can then succeed
                    // only on an empty status list.
                    if (DeviceFirmwareUploadProgress != null && DeviceFirmwareUploadProgress.Any())
                    {
                        OperationStatusHref = beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession.DeviceFirmwareUploadProgress.First().href;
                    }
                    else
                    {
                        Log.LogWarning("Pegasus Firmware Upgrade | Operation status Href is not received for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                    }
                }
                else
                {
                    Log.LogError("Pegasus Firmware Upgrade | Error in begin firmware upgrade session command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                }
            }
            else
            {
                Log.LogWarning("Pegasus Firmware Upgrade | Valid response not Received for begin firmware upgrade session command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
            if (shouldEndExecution)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: HandleBeginFirmwareCommandResponse, setting wait handle to move execution furthur for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                // Without a session the upload cannot go on, so the worker is released. Its
                // post-wait cancel step sends nothing when no session href is known.
                upgradeOperationWaitHandle.Set();
            }
        }

        /// <summary>
        /// Handles response of Install Firmware command
        /// </summary>
        /// <param name="leapResponse">response of install firmware command</param>
        private void HandleInstallFirmwareCommandResponse(string leapResponse)
        {
            bool shouldEndExecution = true;
            InstallFirmwareCommandResponse installFirmwareCommandResponse = ProcessorLeapClient.DeserializeResponse<InstallFirmwareCommandResponse>(leapResponse);
            if (installFirmwareCommandResponse != null)
            {
                // Only 102 Processing keeps the worker waiting, leaving the end to the install
                // status subscription. Any other status, or an unparsable response, releases it.
                if (installFirmwareCommandResponse.Header.StatusCode == "102 Processing")
                {
                    shouldEndExecution = false;
                    Log.LogInformation("Pegasus Firmware Upgrade | Intermediate response received for install firmware command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                }
                else
                {
                    Log.LogError("Pegasus Firmware Upgrade | Error in install firmware command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                }
            }
            else
            {
                Log.LogWarning("Pegasus Firmware Upgrade | Valid response not received for install firmware upgrade command for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
            if (shouldEndExecution)
            {
                Log.LogInformation("Pegasus Firmware Upgrade | class: LeapDeviceUpdater | method: HandleInstallFirmwareCommandResponse, setting wait handle to move execution furthur for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                upgradeOperationWaitHandle.Set();
            }
        }

        /// <summary>
        /// Given operationStatus collection, and a method to extract multipleDeviceTransferDetails
        /// from the collection, returns mapping between device and its progress.
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        /// <param name="getMultipleDeviceTransferDetails">Method to extract MultipleDeviceTransferDetails (Firmware Upload / Install)</param>
        /// <returns>list of device(key) to progress(value)</returns>
        private List<Tuple<IPegasusFirmwareUpgradableObject, string>> GetProgressStatus(OperationStatusCommandResponse operationStatusCommandResponse, Func<IEnumerable<OperationStatus>, IEnumerable<MultipleDeviceTransferDetails>> getMultipleDeviceTransferDetails)
        {
            // The result may be empty. A device appears once for each transfer detail that names
            // it, so the same device can appear more than once.
            List<Tuple<IPegasusFirmwareUpgradableObject, string>> progressMapList = new List<Tuple<IPegasusFirmwareUpgradableObject, string>>();
            if (operationStatusCommandResponse != null && operationStatusCommandResponse.Body != null && operationStatusCommandResponse.Body.OperationStatuses != null && getMultipleDeviceTransferDetails != null)
            {
                // The extractor chooses upload or install details. Details without a device list
                // are skipped.
                foreach (MultipleDeviceTransferDetails multipleDeviceTransferDetails in getMultipleDeviceTransferDetails(operationStatusCommandResponse.Body.OperationStatuses).Where(multipleDeviceTransferDetails => multipleDeviceTransferDetails.Devices != null))
                {
                    // Hrefs that do not resolve to one of this instance's devices are dropped.
                    foreach(IPegasusFirmwareUpgradableObject matchedDevice in multipleDeviceTransferDetails.Devices.Select(deviceHref => GetMatchedDevice(deviceHref)).Where(device => device != null))
                    {
                        progressMapList.Add(new Tuple<IPegasusFirmwareUpgradableObject, string>(matchedDevice, multipleDeviceTransferDetails.Status));
                    }
                }
            }
            return progressMapList;
        }


        /// <summary>
        /// from the given collection of OperationStatus, fetch all the multipleDeviceTransferDetails for 
        /// firmware upload
        /// </summary>
        /// <param name="operationStatusCollection">operation status collection</param>
        /// <returns>Upload Transfer details</returns>
        private IEnumerable<MultipleDeviceTransferDetails> GetFirmwareUploads(IEnumerable<OperationStatus> operationStatusCollection)
        {
            // Flattens the upload details of all statuses; statuses without uploads add nothing.
            return operationStatusCollection.Where(operationStaus =>  operationStaus.DeviceFirmwareUploads != null).SelectMany(operationStaus => operationStaus.DeviceFirmwareUploads);
        }

        /// <summary>
        /// from the given collection of OperationStatus, fetch all the multipleDeviceTransferDetails for 
        /// firmware install
        /// </summary>
        /// <param name="operationStatusCollection">operation status collection</param>
        /// <returns>Install Transfer details</returns>
        private IEnumerable<MultipleDeviceTransferDetails> GetFirmwareInstalls(IEnumerable<OperationStatus> operationStatusCollection)
        {
            // Flattens the install details the same way; statuses without installs add nothing.
            return operationStatusCollection.Where(operationStaus => operationStaus.DeviceFirmwareInstalls != null).SelectMany(operationStaus => operationStaus.DeviceFirmwareInstalls);
        }

        /// <summary>
        /// Updates Estimated time remaining for upgrade progress
        /// </summary>
        /// <param name="operationStatusCommandResponse">operation status response</param>
        private void UpdateEstimatedTimeRemaining(OperationStatusCommandResponse operationStatusCommandResponse)
        {
            // A status with InProgress time metrics uses the processor's own estimate. Otherwise
            // its in-progress uploads are estimated from the manager's per-device time scaled by
            // the remaining steps. Statuses with neither add zero, and the total replaces the
            // previous estimate.
            if (operationStatusCommandResponse != null && operationStatusCommandResponse.Body != null && operationStatusCommandResponse.Body.OperationStatuses != null)
            {
                double remainingTime = 0.0;
                foreach (OperationStatus operationStatus in operationStatusCommandResponse.Body.OperationStatuses)
                {
                    double estimationForOperation = 0.0;
                    if (operationStatus.TimeMetrics!= null && operationStatus.TimeMetrics.InProgress != null)
                    {
                        estimationForOperation = GetEstimatedTimeRemaining(operationStatus.TimeMetrics.InProgress);
                    }
                    else if (operationStatus.DeviceFirmwareUploads != null)
                    {
                        foreach (MultipleDeviceTransferDetails multipleDeviceTransferDetails in operationStatus.DeviceFirmwareUploads)
                        {
                            // Requires Total >= Completed, so the remaining step count is never
                            // negative.
                            if (multipleDeviceTransferDetails.Status == "InProgress" 
                                && multipleDeviceTransferDetails.Steps != null && multipleDeviceTransferDetails.Steps.Total > 0 && multipleDeviceTransferDetails.Steps.Total >= multipleDeviceTransferDetails.Steps.Completed && multipleDeviceTransferDetails.Devices != null)
                            {
                                foreach (IPegasusFirmwareUpgradableObject matchedDevice in multipleDeviceTransferDetails.Devices.Select(deviceHref => GetMatchedDevice(deviceHref)).Where(device => device!= null))
                                {
                                    // Integer arithmetic that multiplies before dividing. A device
                                    // estimated at 100 s with Total 7 and Completed 4 gives 100 *
                                    // 3 / 7 = 300 / 7 = 42 s, truncated.
                                    int estimatedTimeForUpload = Singleton<LeapDeviceUpdateManager>.Instance.GetEstimatedTimeForUpload(matchedDevice) * (multipleDeviceTransferDetails.Steps.Total - multipleDeviceTransferDetails.Steps.Completed) / multipleDeviceTransferDetails.Steps.Total;
                                    estimationForOperation += estimatedTimeForUpload;
                                }
                            }
                        }
                    }
                    remainingTime += estimationForOperation;
                }
                // Assigned through the property, so listeners are notified only when the sum
                // changes.
                EstimatedTimeRemainingInSeconds = remainingTime;
            }
        }

        /// <summary>
        /// Releases the blocked worker from outside. The worker then runs its usual post-wait and
        /// cleanup steps.
        /// </summary>
        public void SetWaitHandle()
        {
            upgradeOperationWaitHandle.Set();
        }
        /// <summary>
        /// Creates a connection with processor using leap client connection, and uploads file to devices
        /// </summary>
        /// <param name="cancellationTokenSourceUI">cancellation token source associated with user clicking cancel in progress</param>
        private void UploadFirmwareFileToDevices(ProcessorLeapClient processorLeapClient, CancellationTokenSource cancellationTokenSourceUI)
        {
            ///If there's already a session on processor, send cancel request and exit
            /// if it gets acknowledgement. Otherwise, let the recovery stage take care of device upgrade.

            if (string.IsNullOrEmpty(FirmwareSessionHref))
            {
                // Firmware Session HREF is null so check if a session is already in progress
                FirmwareUpdateSessionInformation firmwareUpdateSessionInformation = GetActiveFirmwareUpdateSession(processorLeapClient);
                // An existing session is cancelled with a synchronous request. If the processor
                // does not acknowledge the cancel, the method returns before any task starts or
                // the wait begins.
                if (firmwareUpdateSessionInformation != null)
                {
                    LeapCommandResponse finishCancelResponseForProcessor = processorLeapClient.SendRequestAndGetBackResponse<LeapCommandResponse>(LeapCommandRequestProvider.GetCancelUpgradeRequest(firmwareUpdateSessionInformation.href));
                    if (!IsCancelFirmwareSessionCommandAcknowledged(finishCancelResponseForProcessor))
                    {
                        Log.LogWarning("Pegasus Firmware Upgrade | GUI did not send upload command because a firmware session is in progress and GUI could not cancel it for processor : {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                        return;
                    }
                }
            }
            // The local source lets this method stop its own tasks. The linked source also stops
            // the handler and ping tasks on a user cancel, while the reader checks both sources
            // directly.
            CancellationTokenSource cancellationTokenSourceLocal = new CancellationTokenSource();
            CancellationTokenSource cancellationTokenSourceCombined = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSourceLocal.Token, cancellationTokenSourceUI.Token);
            List<Task> operationsOnProcessor = new List<Task>();
            try
            {
                // Cleared before subscribing, so the finish check cannot match an href left over
                // from an earlier run.
                CleanOperationStatusHref();
                // The subscription is registered and the reader and handler tasks are started
                // before the begin command goes out, so its responses are routed from the very
                // first one.
                SendSubscribeOperationStatusCommand(processorLeapClient, HandleOperationStatusResponseForFileUpload, OperationStatusReadTimeOutInMilliSeconds);
                operationsOnProcessor.Add(ReadResponsesAsync(processorLeapClient, cancellationTokenSourceLocal, cancellationTokenSourceUI));
                operationsOnProcessor.Add(HandleResponsesAsync(cancellationTokenSourceCombined));
                // When a session href is already known, for example from an earlier attempt, the
                // begin command is not sent again and only the subscription follows the session.
                if (string.IsNullOrEmpty(FirmwareSessionHref))
                {
                    SendBeginFirmwareUpgradeCommand(processorLeapClient);
                }
                operationsOnProcessor.Add(StartPeriodicPingAsync(processorLeapClient, cancellationTokenSourceCombined.Token));
                // Blocks this thread until a handler, a timeout, an error, a task exit or
                // SetWaitHandle signals.
                upgradeOperationWaitHandle.WaitOne();
                // A cancel is sent only when both the UI source and the manager report
                // cancellation and a session is known. Setting UploadCancelled then stops
                // SendCancelFirmwareUpgradeRequest from sending it again.
                if (cancellationTokenSourceUI.IsCancellationRequested && Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested && !string.IsNullOrWhiteSpace(FirmwareSessionHref))
                {
                    Log.LogInformation("Pegasus Firmware Upgrade | Sending user requested cancel during begin firmware upload request");
                    PegasusDeviceUpdaterState = PegasusDeviceUpdaterState.UploadCancelled;
                    processorLeapClient.SendRequestAsync(LeapCommandRequestProvider.GetCancelUpgradeRequest(FirmwareSessionHref)).ConfigureAwait(false);
                }
            }
            catch (ThreadAbortException)
            {
                if (!string.IsNullOrWhiteSpace(FirmwareSessionHref) && Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested)
                {
                    Log.LogInformation("Pegasus Firmware Upgrade | Thread Aborted, sending cancel upload request");
                    processorLeapClient.SendRequestAsync(LeapCommandRequestProvider.GetCancelUpgradeRequest(FirmwareSessionHref)).ConfigureAwait(false);
                }
            }
            finally
            {
                Log.LogInformation("Pegasus Firmware Upgrade | UploadFirmwareFileToDevices | Cancelling all tasks.");
                // Cancelling the local source stops the reader loop and, through the linked
                // source, the handler and ping tasks.
                CancelRunningOperations(cancellationTokenSourceLocal);
                Log.LogInformation("Pegasus Firmware Upgrade | UploadFirmwareFileToDevices | waiting for all tasks to be completed");
                // Waits for all started tasks, so none still touches the map, the queue or the
                // events when the entry's finally resets them.
                Task.WaitAll(operationsOnProcessor.ToArray());
                cancellationTokenSourceCombined.Dispose();
            }
        }

        /// <summary>
        /// Create a connection with processor using leap client connection and install firmware
        /// </summary>
        /// <param name="cancellationTokenSourceUI">cancellation token source associated with user clicking cancel in progress</param>
        /// <param name="firmwareHref"> firmware href</param>
        private void InstallFirmwareInDevices(ProcessorLeapClient processorLeapClient, string firmwareHref, CancellationTokenSource cancellationTokenSourceUI)
        {
            CancellationTokenSource cancellationTokenSourceLocal = new CancellationTokenSource();
            CancellationTokenSource cancellationTokenSourceCombined = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSourceLocal.Token, cancellationTokenSourceUI.Token);
            List<Task> operationsOnProcessor = new List<Task>();
            try
            {
                // Same order as the upload worker: subscription, reader, handler, command, ping,
                // then wait. There is no check for an existing session and no cancel after the
                // wait.
                SendSubscribeOperationStatusCommand(processorLeapClient, HandleOperationStatusResponseForInstall, InstallOperationStatusReadTimeoutInMilliseconds);
                operationsOnProcessor.Add(ReadResponsesAsync(processorLeapClient, cancellationTokenSourceLocal, cancellationTokenSourceUI));
                operationsOnProcessor.Add(HandleResponsesAsync(cancellationTokenSourceCombined));
                SendInstallFirmwareCommand(processorLeapClient, firmwareHref);
                operationsOnProcessor.Add(StartPeriodicPingAsync(processorLeapClient, cancellationTokenSourceCombined.Token));
                upgradeOperationWaitHandle.WaitOne();
            }
            finally
            {
                Log.LogInformation("Pegasus Firmware Upgrade | InstallFirmwareInDevices | Cancelling all tasks.");
                CancelRunningOperations(cancellationTokenSourceLocal);
                Log.LogInformation("Pegasus Firmware Upgrade | InstallFirmwareInDevices | waiting for all tasks to be completed");
                Task.WaitAll(operationsOnProcessor.ToArray());
                cancellationTokenSourceCombined.Dispose();
            }
        }

        /// <summary>
        /// Create a connection with processor using leap client connection
        /// </summary>
        /// <param name="cancellationTokenSourceUI">> cancellation token source associated with user clicking cancel in progress</param>
        private void ReSyncDeviceUpgrade(ProcessorLeapClient processorLeapClient, CancellationTokenSource cancellationTokenSourceUI)
        {
            CancellationTokenSource cancellationTokenSourceLocal = new CancellationTokenSource();
            CancellationTokenSource cancellationTokenSourceCombined = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSourceLocal.Token, cancellationTokenSourceUI.Token);
            List<Task> operationsOnProcessor = new List<Task>();

            try
            {
                // Only a subscription is sent. The worker follows a session that is already
                // running and lets HandleOperationStatusResponseForResync decide when it ends.
                SendSubscribeOperationStatusCommand(processorLeapClient, HandleOperationStatusResponseForResync, OperationStatusReadTimeOutInMilliSeconds);
                operationsOnProcessor.Add(ReadResponsesAsync(processorLeapClient, cancellationTokenSourceLocal, cancellationTokenSourceUI));
                operationsOnProcessor.Add(HandleResponsesAsync(cancellationTokenSourceCombined));
                operationsOnProcessor.Add(StartPeriodicPingAsync(processorLeapClient, cancellationTokenSourceCombined.Token));
                upgradeOperationWaitHandle.WaitOne();
                // A user cancel is forwarded only while the manager says firmware is uploading; an
                // install in progress is left running.
                if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.UploadingFirmware && 
                    cancellationTokenSourceUI.IsCancellationRequested && Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested && !string.IsNullOrWhiteSpace(FirmwareSessionHref))
                {
                    PegasusDeviceUpdaterState = PegasusDeviceUpdaterState.UploadCancelled;
                    processorLeapClient.SendRequestAsync(LeapCommandRequestProvider.GetCancelUpgradeRequest(FirmwareSessionHref)).ConfigureAwait(false);
                }
            }
            catch (ThreadAbortException)
            {
                if (!string.IsNullOrWhiteSpace(FirmwareSessionHref) && Singleton<LeapDeviceUpdateManager>.Instance.IsCancellationRequested)
                {
                    processorLeapClient.SendRequestAsync(LeapCommandRequestProvider.GetCancelUpgradeRequest(FirmwareSessionHref)).ConfigureAwait(false);
                }
            }
            finally
            {
                Log.LogInformation("Pegasus Firmware Upgrade | ReSyncDeviceUpgrade | Cancelling all tasks.");
                // Same cleanup as the other workers: stop the tasks through the local source, then
                // wait for all of them.
                CancelRunningOperations(cancellationTokenSourceLocal);
                Log.LogInformation("Pegasus Firmware Upgrade | ReSyncDeviceUpgrade | waiting for all tasks to be completed.");
                Task.WaitAll(operationsOnProcessor.ToArray());
                cancellationTokenSourceCombined.Dispose();
            }
        }
        /// <summary>
        /// Gets estimated time remaining out of given time metric
        /// </summary>
        /// <param name="timeMetric">current timematric from operation status</param>
        /// <returns>time remaining</returns>
        private double GetEstimatedTimeRemaining(TimeMetric timeMetric)
        {
            // Parts split on colons are folded base 60. For example, "01:02:03" gives 0*60+1 = 1,
            // then 1*60+2 = 62, then 62*60+3 = 3723 s, and "90" gives 90. A part that fails to
            // parse adds zero after the shift by 60.
            double timeInSeconds = 0;
            if (!string.IsNullOrWhiteSpace(timeMetric.EstimatedTimeRemaining))
            {
                foreach (string timePart in timeMetric.EstimatedTimeRemaining.Split(':'))
                {
                    timeInSeconds *= 60;
                    if (!double.TryParse(timePart, out double seconds))
                    {
                        Log.LogWarning("Cannot parse {TimePart} to double | Estimated time remaining : {EstimatedTimeRemaining}", timePart, timeMetric.EstimatedTimeRemaining);
                    }
                    timeInSeconds += seconds;
                }
            }
            return timeInSeconds;
        }

        /// <summary>
        /// provides firmware update session info for active firware session. will return null if no session is active
        /// </summary>
        /// <param name="processorLeapClient">connection</param>
        /// <returns>active session info or null</returns>
        private FirmwareUpdateSessionInformation GetActiveFirmwareUpdateSession(ProcessorLeapClient processorLeapClient)
        {
            // Sends a synchronous request on the given connection. With several sessions only the
            // first is returned; a missing response, body or list gives null.
            FirmwareUpdateSessionInformation firmwareUpdateSessionInformation = null;
            FirmwareUpdateSessionsCommandResponse activeFirmwareSessionResponse = processorLeapClient.SendRequestAndGetBackResponse<FirmwareUpdateSessionsCommandResponse>(LeapCommandRequestProvider.GetAllFirmwareSessionsRequest());
            if (activeFirmwareSessionResponse != null && activeFirmwareSessionResponse.Body != null && activeFirmwareSessionResponse.Body.FirmwareUpdateSessions != null)
            {
                firmwareUpdateSessionInformation = activeFirmwareSessionResponse.Body.FirmwareUpdateSessions.FirstOrDefault();
            }
            return firmwareUpdateSessionInformation;
        }


        /// <summary>
        /// Verifies cancel firmware session command acknowledgement
        /// </summary>
        /// <param name="cancelCommandResponse">cancel command response</param>
        /// <returns>true if request is acknowledged</returns>
        private bool IsCancelFirmwareSessionCommandAcknowledged(LeapCommandResponse cancelCommandResponse)
        {
            // Any of 200, 102, 202 or 204 counts as acknowledged; a null response or header does
            // not.
            return cancelCommandResponse != null && cancelCommandResponse.Header != null
                && (cancelCommandResponse.Header.StatusCode == "200 OK" || cancelCommandResponse.Header.StatusCode == "102 Processing" || cancelCommandResponse.Header.StatusCode == "202 Accepted"
                || cancelCommandResponse.Header.StatusCode == "204 NoContent");
        }

        /// <summary>
        /// update the status of given device to the provided status
        /// </summary>
        /// <param name="devices">devices to be updated</param>
        /// <param name="statusToSet">status to set</param>
        private void UpdateStatus(IEnumerable<IPegasusFirmwareUpgradableObject> devices, DeviceFirmwareStatusEnum statusToSet)
        {
            // Sets every device in the sequence. Callers pass lazy Where filters, which are
            // evaluated while this runs.
            devices.ForEach(device => device.DeviceFirmwareStatus = statusToSet);
        }
        private void NotifyPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Cancels all running operations
        /// </summary>
        /// <param name="cancellationTokenSource">cancellation token source used for operations</param>
        private void CancelRunningOperations(CancellationTokenSource cancellationTokenSource)
        {
            // Clears OperationStatusHref first, so the finish checks stop matching the operation
            // that just ended.
            CleanOperationStatusHref();
            if (!cancellationTokenSource.IsCancellationRequested)
            {
                Task.Run(() =>
                {
                    // Cancel runs registered callbacks synchronously on the thread that calls it,
                    // so running it through Task.Run keeps those callbacks off the worker's
                    // thread.
                    cancellationTokenSource.Cancel();
                });
            }
        }
        /// <summary>
        /// validates conditions for proceeding with install operation
        /// </summary>
        /// <param name="firmwareHref">firmware href</param>
        /// <returns>true if install should proceed</returns>
        private bool ShouldProceedWithInstall(string firmwareHref)
        {
            // Checks the rules in order, and the first failing rule picks the warning. For
            // example, state UploadComplete, a non-empty href and two devices with one
            // FileUploadCompleted passes; the same case with no completed device fails at the
            // third rule.
            bool result = true;
            if (PegasusDeviceUpdaterState != PegasusDeviceUpdaterState.UploadComplete)
            {
                result = false;
                Log.LogWarning("Pegasus Firmware Upgrade | GUI did not send install command because upload operation did not complete for the processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
            else if (string.IsNullOrEmpty(firmwareHref))
            {
                result = false;
                Log.LogWarning("Pegasus Firmware Upgrade | GUI did not send install command because either firmware session href is not received for the processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
            else if (!devicesToUpgrade.Any(device => device.DeviceFirmwareStatus.IsFileUploadCompleted()))
            {
                result = false;
                Log.LogWarning("Pegasus Firmware Upgrade | GUI did not send install command because file upload is failed for all the devices on the processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
            }
            return result;
        }

        /// <summary>
        /// Reset the properties in case device are asked to retry connection on error
        /// </summary>
        private void ResetProperties()
        {
            // Called in every entry's finally before the retry decision. It leaves
            // FirmwareSessionHref, PegasusDeviceUpdaterState and retryAttemptsRemaining untouched.
            requestUrlToOperationsInfoMap.Clear();
            responseHandlerQueue.Clear();
            operationStatusWaitHandle.Reset();
            // Without this reset, an AutoResetEvent left signaled by a late Set would release the
            // next WaitOne immediately.
            upgradeOperationWaitHandle.Reset();
        }

        /// <summary>
        /// Cleans Operation status href
        /// </summary>
        private void CleanOperationStatusHref()
        {
            OperationStatusHref = null;
        }
        /// <summary>
        /// Fetched from the shared logger holder on every access.
        /// </summary>
        private static ILogger<LeapDeviceUpdater> Log
        {
            get
            {
                return BelridorLogging<LeapDeviceUpdater>.Log;
            }
        }
        /// <summary>
        /// Static, so this one lock is shared by every LeapDeviceUpdater instance.
        /// </summary>
        private static object syncObject = new object();
    }
}
