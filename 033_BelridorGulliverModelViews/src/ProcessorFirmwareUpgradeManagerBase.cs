/*
 * Runs one firmware upgrade of a processor from start to finish, blocking the calling thread
 * throughout. UpgradeFirmware checks that the processor is activated and eligible, reads the
 * device definition, and has the subclass open an upgrade session. InstallFirmware then sends the
 * install command, sleeps while the processor reboots, and polls until a new communication client
 * connects. It then refreshes the firmware information and compares the installed version with the
 * package version. While the install runs, results arrive either as the direct response or through
 * the ResponseReceived and ProcessorReconnectEvent callbacks; these set the shared
 * isInstallationSuccessful flag and release responseWaitHandle for the thread waiting in
 * HandleFirmwareUpdateInstallResponse. Every status change goes to the processor model view, and a
 * rejected install is followed by a cancel request.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class represents a manager used to upgrade the firmware of a remote processor on a network.
    /// </summary>
    [BelridorLogging]
    public abstract class ProcessorFirmwareUpgradeManagerBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Wait time for processor to reboot after firmware upgrade.
        /// </summary>
        private const int ProcessorRebootTime = 30000;

        /// <summary>
        /// Timeout in milliseconds to wait for a response. 
        /// </summary>
        private const int FirmwareInstallationTimeout = 2100000;

        /// <summary>
        /// Timeout in minutes to wait after reboot for firmware upgrade.
        /// </summary>
        private const int FirmwareUpgradeProcessorRebootTimeout = 10;

        /// <summary>
        /// Interval in milliseconds between checks of the processor connection after reboot.
        /// </summary>
        private const int FirmwareUpgradeRetryLeapConnectionTimeInterval = 5000;

        /// <summary>
        /// A ManualResetEvent used for waiting for responses or receipts related to firmware upgrade installation.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);

        /// <summary>
        /// Indicates whether installation was successful or not.
        /// </summary>
        private bool isInstallationSuccessful;

        /// <summary>
        /// Provides the client type that will be used to attempt processor access.
        /// </summary>
        internal abstract CommunicationClientType CommunicationClientType { get; }

        /// <summary>
        /// Begins the firmware upgrade process on the processor on the local network.
        /// </summary>
        /// <param name="deviceDefinitionHref">The deviceDefinitionHref.</param>
        /// <returns> Begin firmware update session href.</returns>
        public abstract string BeginFirmwareUpgradeProcess(string deviceDefinitionHref);

        /// <summary>
        /// Gets the processor.
        /// </summary>
        /// <value>
        /// The processor.
        /// </value>
        public ProcessorModelView Processor { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorFirmwareUpgradeManagerBase" /> class.
        /// </summary>
        /// <param name="processor">The processor.</param>
        protected ProcessorFirmwareUpgradeManagerBase(ProcessorModelView processor)
        {
            // Every method reads and updates processor state through this one reference.
            Processor = processor;
        }

        /// <summary>
        /// Upgrades the firmware on the processor on the local network.
        /// </summary>
        public virtual void UpgradeFirmware()
        {
            // When the processor is not activated or CanUpgradeFirmware returns false, nothing is
            // done and no status is reported.
            if (Processor.IsActivated && CanUpgradeFirmware())
            {
                Log.LogInformation("Processor {ProcessorIPAddress} is available for upgrade", Processor.IPAddress);
                // Reports step 1 of 3; InstallFirmware reports step 2 only after the install
                // command is accepted.
                this.UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.Installing,
                        BelridorI18NReader.GetReader().GetInstance().GetString(
                                I18NStringKey.OpenProjectProgressMessage_FirmwareUpgradeStatus,
                                1,
                                3));

                // A null definition means there is no package href, so the upgrade is reported as
                // failed because the package is missing.
                DeviceDefinition deviceDefinition = GetDeviceDefinition();
                if (deviceDefinition != null)
                {
                    Log.LogInformation("Processor {ProcessorIPAddress} starting begin firmware upgrade process : {DeviceDefinitionHref}", Processor.IPAddress, deviceDefinition.href);
                    // A null or empty href means no session was opened; the remote subclass
                    // reports its own failure status before returning it, so nothing more is done
                    // here.
                    var firmwareUpdateSessionHref = this.BeginFirmwareUpgradeProcess(deviceDefinition.href);
                    if (!string.IsNullOrEmpty(firmwareUpdateSessionHref))
                    {
                        this.InstallFirmware(firmwareUpdateSessionHref);
                    }
                }
                else
                {
                    UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.UpgradeFailed,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FirmwareUpgradeFailedFirmwarePackageMissing, (CultureInfo)null));
                    // Refreshes so that the firmware package and image shown for the processor
                    // match the device even after the failure.
                    RefreshProcessorFirmwareStatus();
                }
            }
        }

        /// <summary>
        /// Installs the firmware on the processor on the local network.
        /// </summary>
        /// <param name="firmwareUpdateSessionHref">The session href to install firmware.</param>
        internal void InstallFirmware(string firmwareUpdateSessionHref)
        {
            // Any exception is logged and swallowed, and the upgrade is reported as failed.
            try
            {
                Log.LogInformation("Processor {ProcessorIPAddress} starting install firmware upgrade command : {FirmwareUpdateSessionHref}", Processor.IPAddress, firmwareUpdateSessionHref);
                if (this.InstallFirmwareInternal(firmwareUpdateSessionHref))
                {
                    this.UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.Rebooting,
                        BelridorI18NReader.GetReader().GetInstance().GetString(
                                I18NStringKey.OpenProjectProgressMessage_FirmwareUpgradeStatus,
                                2,
                                3));

                    // Polling for the reconnected processor starts only after this fixed delay.
                    this.WaitProcessorToReboot();
                    // Drops the current client so that the polling that follows only sees a client
                    // obtained through GetCommunicationClient after this point.
                    Processor.RemoveCommunicationClient();

                    // Blocks for up to 10 minutes, checking every 5 seconds.
                    if (this.IsProcessorRespondingAfterFirmwareUpgrade())
                    {
                        // Update Processor model with latest information
                        this.RefreshProcessorFirmwareStatus();
                        // The comparison reads ProcessorFirmwareImage as just refreshed, so a
                        // refresh that failed or returned no definition leads to UpgradeFailed.
                        if (this.IsFirmwareUpdated())
                        {
                            this.UpdateFirmwareUpgradeProgressStatus(
                                ProcessorFirmwareStatus.UpgradeSuccess,
                                string.Empty);
                        }
                        else
                        {
                            this.UpdateFirmwareUpgradeProgressStatus(
                                ProcessorFirmwareStatus.UpgradeFailed,
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FailedToUpdateFirmware, (CultureInfo)null));
                        }
                    }
                    else
                    {
                        // When no connection comes back within the timeout, the processor is
                        // marked missing or off network and its progress and image are cleared
                        // instead of being reported as failed.
                        Processor.ProcessorResponseState = DeviceResponseStateEnum.MissingFromOrOffNetwork;
                        Processor.FirmwareUpgradeProgressStatus = null;
                        Processor.ProcessorFirmwareImage = null;
                    }
                }
                else
                {
                    // Reached when the install was rejected, timed out, or ended with a ping
                    // failure.
                    this.UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.UpgradeFailed,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FailedToUpdateFirmware, (CultureInfo)null));
                    // The task is not awaited, so InstallFirmware returns without waiting for the
                    // cancel to be sent, and errors from it are not caught by this try block.
                    this.SendCancelRequestAsync(firmwareUpdateSessionHref).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Log.LogError("Processor {ProcessorIPAddress} installation firmware upgrade failed", Processor.IPAddress);
                Log.LogWarning(ex);
                this.UpdateFirmwareUpgradeProgressStatus(
                    ProcessorFirmwareStatus.UpgradeFailed,
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FailedToUpdateFirmware, (CultureInfo)null));
            }
        }

        /// <summary>
        /// Wait processor to restart.
        /// </summary>
        public virtual void WaitProcessorToReboot()
        {
            // Blocks the calling thread for ProcessorRebootTime, 30000 ms or 30 seconds.
            Thread.Sleep(ProcessorRebootTime);
        }

        /// <summary>
        /// Upgrades the firmware of the processor on the local network.
        /// </summary>
        /// <param name="sessionHref">The session href used to upgrade firmware.</param>
        /// <returns><c>true</c> if firmware installation is success else <c>false</c>.</returns>
        public virtual bool InstallFirmwareInternal(string sessionHref)
        {
            // Reset before every install, because the callbacks only ever set it during the send
            // and the wait that follows.
            isInstallationSuccessful = false;
            responseWaitHandle.Reset();
            // Handlers are detached before the manager is disposed at the end of this block.
            using (LeapCommunicationManager leapCommunication = new LeapCommunicationManager(Processor, CommunicationClientType))
            {
                // Subscribe for processor reconnection event.
                leapCommunication.ProcessorReconnectEvent += OnProcessorReconnection;
                InstallFirmwareCommandRequest firmwareRequest = new InstallFirmwareCommandRequest(sessionHref);
                // The lambda captures sessionHref so that event responses can be matched to this
                // session's URL; it is kept in a variable so the same delegate can be
                // unsubscribed.
                LeapCommunicationManager.ResponseReceivedEventHandler responseReceivedHandler = response => CommunicationManager_ResponseReceived(response, sessionHref);
                leapCommunication.ResponseReceived += responseReceivedHandler;
                // Blocks for the direct reply; callbacks can fire during this call and record the
                // result early.
                var commandResponse = leapCommunication.SendRequestAndGetBackResponse<InstallFirmwareCommandResponse>(firmwareRequest);
                // Waits further only when the direct reply says the install is still processing.
                this.HandleFirmwareUpdateInstallResponse(commandResponse);
                
                // Remove CommunicationManager ResponseReceived event handler.
                Log.LogInformation("Processor {ProcessorIPAddress} unregistered from firmware upgrade install response.", Processor.IPAddress);
                leapCommunication.ResponseReceived -= responseReceivedHandler;
                leapCommunication.ProcessorReconnectEvent -= OnProcessorReconnection;
            }

            // True only if a final Response with NoContent status was recorded and no later
            // session event cleared it; a timeout leaves it false.
            return isInstallationSuccessful;
        }

        /// <summary>
        /// Waits for a final response code if a processing code was received
        /// </summary>
        /// <param name="commandResponse">Install upgrade command response body</param>
        private void HandleFirmwareUpdateInstallResponse(InstallFirmwareCommandResponse commandResponse)
        {
            // Any other direct reply (null, not a Response, or a status other than Processing)
            // returns at once, so the result is whatever the callbacks recorded by then.
            if (commandResponse != null &&
                commandResponse.ResponseType == LeapResponseType.Response &&
                commandResponse.Header != null &&
                commandResponse.Header.StatusCode == ProcessorResponseStatusCode.Processing)
            {
                Log.LogInformation("HandleFirmwareUpdateInstallResponse | Processor {ProcessorIPAddress} firmware upgrade Processing response received.", Processor.IPAddress);
                // Waits up to FirmwareInstallationTimeout, 2100000 ms or 35 minutes. The return
                // value is ignored, so a timeout and a signal are treated alike and the outcome
                // comes only from the flag.
                responseWaitHandle.WaitOne(FirmwareInstallationTimeout);
            }
        }

        /// <summary>
        /// Handler for communication manager response received event
        /// </summary>
        /// <param name="response">Install firmware response message.</param>
        /// <param name="sessionHref">The session href used to upgrade firmware.</param>
        private void CommunicationManager_ResponseReceived(LeapCommandResponse response, string sessionHref)
        {
            // The status code is logged with null-conditionals because this handler sees every
            // response on the connection, not only install replies.
            Log.LogInformation("CommunicationManager_ResponseReceived | Processor {ProcessorIPAddress} firmware upgrade status code: {StatusCode}", Processor.IPAddress, response?.Header?.StatusCode);

            // Install replies decide success; an event whose URL contains the session href counts
            // as a rejection; anything else is only logged and does not release the wait.
            if (response is InstallFirmwareCommandResponse installFirmwareCommand)
            {
                HandleInstallFirmwareResponse(installFirmwareCommand);
            }
            else if (response?.Header?.Url?.Contains(sessionHref) == true  &&
                     response.ResponseType == LeapResponseType.Event)
            {
                // The earlier check proved Header and Url are non-null, so HandleExceptionResponse
                // can read them directly.
                HandleExceptionResponse(response);
            }
            else
            {
                Log.LogInformation("CommunicationManager_ResponseReceived | Processor {ProcessorIPAddress} Received command is not InstallFirmwareCommandResponse. Response type {ResponseType}", Processor.IPAddress, response?.ResponseType);
            }
        }

        /// <summary>
        /// Handler install firmware response received event
        /// </summary>
        /// <param name="installFirmwareCommand">Install firmware response message.</param>
        private void HandleInstallFirmwareResponse(InstallFirmwareCommandResponse installFirmwareCommand)
        {
            // Only a Response with a header counts as final; other install replies are logged and
            // leave the waiting thread blocked.
            if (installFirmwareCommand.ResponseType == LeapResponseType.Response && installFirmwareCommand.Header != null)
            {
                // Only NoContent counts as success; any other final status records failure but
                // still releases the waiting thread.
                isInstallationSuccessful = installFirmwareCommand.Header.StatusCode == ProcessorResponseStatusCode.NoContent;
                Log.LogInformation("CommunicationManager_ResponseReceived | Processor {ProcessorIPAddress} firmware upgrade status code: {StatusCode}", Processor.IPAddress, installFirmwareCommand.Header.StatusCode);
                responseWaitHandle.Set();
            }
            else
            {
                Log.LogInformation("CommunicationManager_ResponseReceived | Processor {ProcessorIPAddress} installFirmwareCommand.ResponseType {ResponseType} && Header {Header}", Processor.IPAddress, installFirmwareCommand.ResponseType, installFirmwareCommand.Header);
            }
        }
        /// <summary>
        /// Handler exception response received event
        /// </summary>
        /// <param name="response">Exception response message.</param>
        private void HandleExceptionResponse(LeapCommandResponse response)
        {
            // Any event for this session is treated as a rejection, even if NoContent was recorded
            // before it.
            isInstallationSuccessful = false;
            Log.LogWarning("CommunicationManager_ResponseReceived | Processor {ProcessorIPAddress} firmware upgrade rejected by processor. StatusCode {StatusCode}. URL: {Url}", Processor.IPAddress, response.Header.StatusCode, response.Header.Url);
            responseWaitHandle.Set();
        }

        /// <summary>
        /// Called when [processor reconnection].
        /// </summary>
        /// <param name="request">The request.</param>
        protected void OnProcessorReconnection(LeapCommandRequest request)
        {
            Log.LogWarning("OnProcessorReconnection | Processor connection failure occurred. Attempting to reconnect." +
                        "Request Url: {RequestUrl}", request.Header.Url);

            // Only a failed ping releases the wait. The flag is not changed, so the install counts
            // as failed unless a success was already recorded; other reconnection attempts are
            // only logged.
            if (request is PingCommandRequest)
            {
                Log.LogError("OnProcessorReconnection | Ping failure occurred.");
                responseWaitHandle.Set();
            }
        }

        /// <summary>
        /// Gets the firmware upgrade href of the processor on the local network.
        /// </summary>
        /// <returns>DeviceDefinition href.</returns>
        public virtual DeviceDefinition GetDeviceDefinition()
        {
            var deviceRequestHandler = new DeviceRequestHandler();
            // UpgradeFirmware treats a null result as a missing firmware package.
            return deviceRequestHandler.ReadDeviceDefinition(Processor);
        }

        /// <summary>
        /// Gets the firmware upgrade href and firmware status of the processor on the local network.
        /// </summary>
        /// <returns>DeviceDefinition with status.</returns>
        public virtual DeviceDefinitionStatus GetDeviceDefinitionWithStatus()
        {
            var deviceRequestHandler = new DeviceRequestHandler();
            // RefreshProcessorFirmwareStatus copies both the definition's contents and its
            // StatusCode onto the processor.
            return deviceRequestHandler.ReadDeviceDefinitionWithStatus(Processor);
        }

        /// <summary>
        /// Updates the processor's firmware upgrade progress model view status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="message">The message.</param>
        public void UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus status, string message)
        {
            Log.LogInformation("Processor {ProcessorIPAddress} Firmware Upgrade Progress Status : {ProgressStatus}", Processor.IPAddress, status);
            // Logged before forwarding, so every status transition appears in the log in order.
            Processor.UpdateFirmwareUpgradeProgressStatus(status, message);
        }

        /// <summary>
        /// Refreshes the processor's firmware status.
        /// </summary>
        public virtual void RefreshProcessorFirmwareStatus()
        {
            // Errors are logged and swallowed; values assigned before the failure stay, and the
            // rest keep their previous values.
            try
            {
                if (Processor.IsActivated)
                {
                    var deviceDefinitionStatus = GetDeviceDefinitionWithStatus();
                    // A null definition clears package and image, which makes IsFirmwareUpdated
                    // return false afterwards.
                    if (deviceDefinitionStatus.DeviceDefinition != null)
                    {
                        Processor.DeviceFirmwarePackage = deviceDefinitionStatus.DeviceDefinition.DeviceFirmwarePackage;
                        Processor.ProcessorFirmwareImage = deviceDefinitionStatus.DeviceDefinition.FirmwareImage;
                    }
                    else
                    {
                        Processor.DeviceFirmwarePackage = null;
                        Processor.ProcessorFirmwareImage = null;
                    }

                    // The request status is recorded even when no definition came back.
                    Processor.DeviceFirmwareRequestStatus = deviceDefinitionStatus.StatusCode;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Sends a cancel request.
        /// </summary>
        /// <param name="firmwareUpdateSessionHref">The firmware update session href.</param>
        public virtual async Task SendCancelRequestAsync(string firmwareUpdateSessionHref)
        {
            // Unlike InstallFirmwareInternal, this constructor is given no
            // CommunicationClientType.
            using (LeapCommunicationManager leapCommunication = new LeapCommunicationManager(Processor))
            {
                // SendRequest runs on a thread-pool thread, and the manager is disposed only after
                // it returns.
                await Task.Run(() => leapCommunication.SendRequest(LeapCommandRequestProvider.GetCancelUpgradeRequest(firmwareUpdateSessionHref)));
            }
        }

        /// <summary>
        /// Determines whether [this instance [can upgrade firmware].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [this instance [can upgrade firmware]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CanUpgradeFirmware()
        {
            // Eligibility is left entirely to the processor model view; subclasses may override
            // this.
            return Processor.CanUpgradeFirmware();
        }

        /// <summary>
        /// Determines whether [this instance [is firmware updated]].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is firmware updated]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsFirmwareUpdated()
        {
            // Succeeds only when a firmware image with firmware is known and
            // CompareFirmwareVersions returns zero or less, with the package version passed first
            // and the installed display name second.
            return Processor.ProcessorFirmwareImage != null &&
                Processor.ProcessorFirmwareImage.Firmware != null &&
                (FirmwareFileProvider.Instance.CompareFirmwareVersions(
                    FirmwareFileProvider.Instance.FirmwarePackageInformation.Version,
                    Processor.ProcessorFirmwareImage.Firmware.DisplayName) <= 0);
        }

        /// <summary>
        /// Determines whether [this instance [is processor responding after firmware upgrade]]
        /// </summary>
        /// <returns>True or False based on whether the processor connection is available. False is returned If a connection is not available in 10 mins </returns>
        public virtual bool IsProcessorRespondingAfterFirmwareUpgrade()
        {
            // Stays false unless a connected client is seen before the 10-minute limit.
            bool isProcessorRespondedWithSuccess = false;
            var stopWatch = Stopwatch.StartNew();
            var upgradeProcessorRebootTimeout = TimeSpan.FromMinutes(FirmwareUpgradeProcessorRebootTimeout);
            // With a 5000 ms interval this makes at most about 120 checks in 10 minutes, and fewer
            // if GetCommunicationClient itself takes time.
            while (stopWatch.Elapsed < upgradeProcessorRebootTimeout)
            {
                var communicationClient = Processor.GetCommunicationClient();
                // A null client and a client that is not yet connected are treated alike, as not
                // yet responding.
                if (communicationClient != null && communicationClient.IsConnected)
                {
                    isProcessorRespondedWithSuccess = true;
                    break;
                }
                else
                {
                    // Checking again here avoids a final 5-second sleep once the limit has already
                    // passed.
                    if (stopWatch.Elapsed < upgradeProcessorRebootTimeout)
                    {
                        Thread.Sleep(FirmwareUpgradeRetryLeapConnectionTimeInterval);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            stopWatch.Stop();
            return isProcessorRespondedWithSuccess;
        }
    }
}
