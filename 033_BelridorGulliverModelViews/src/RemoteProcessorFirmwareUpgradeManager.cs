/*
 * Implements the cloud variant of opening an upgrade session. It sends a begin-session request
 * that carries the cloud server URL for the package version and a per-instance clientTag. It then
 * waits up to 10 minutes for a final response bearing that tag. The tagged-response handler stores
 * the status in responseStatus and releases this class's own wait handle, which is separate from
 * the base class's. BeginFirmwareUpgradeProcess uses that status and the body of the delayed
 * response to return a session href, or null after reporting a failure; the base class goes on to
 * install only when the href is non-empty. A static helper separately downloads the package
 * metadata file for the same version.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class represents a manager used to upgrade the firmware of a remote processor.
    /// </summary>
    [BelridorLogging]
    public class RemoteProcessorFirmwareUpgradeManager : ProcessorFirmwareUpgradeManagerBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Timeout in milliseconds to wait for a final response.
        /// </summary>
        private const int FirmwareDownloadWaitTimeout = 600000;

        /// <summary>
        /// A ManualResetEvent used for waiting for responses or receipts related to firmware upgrade download.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);

        /// <summary>
        /// Holds response code message value.
        /// </summary>
        private string responseStatus = string.Empty;

        /// <summary>
        /// A unique ID used to keep track of the firmware upgrade session.
        /// </summary>
        public readonly string clientTag = Guid.NewGuid().ToString();

        /// <summary>
        /// Provides the client type that will be used to attempt processor access.
        /// </summary>
        internal override CommunicationClientType CommunicationClientType => CommunicationClientType.Cloud;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteProcessorFirmwareUpgradeManager" /> class.
        /// </summary>
        /// <param name="processor">The processor.</param>
        public RemoteProcessorFirmwareUpgradeManager(ProcessorModelView processor)
                : base(processor)
        {
        }

        /// <summary>
        /// Begins the firmware upgrade the remote processor.
        /// </summary>
        /// <param name="deviceDefinitionHref">The href.</param>
        /// <returns>Firmware Update Session href</returns>
        public override string BeginFirmwareUpgradeProcess(string deviceDefinitionHref)
        {
            // Stays null on every failure path, which makes the base UpgradeFirmware skip
            // installation.
            string firmwareUpdateSessionHref = null;
            try
            {
                // Cleared before each request so that a status left over from an earlier session
                // cannot be taken as this one's.
                responseStatus = string.Empty;
                responseWaitHandle.Reset();
                var commandResponseBody = BeginFirmwareUpdateSessionInternal(deviceDefinitionHref);
                // The decision uses the status captured by the callback, not the Accepted status
                // on the delayed response; NoContent together with a session yields the href.
                if (responseStatus == ProcessorResponseStatusCode.NoContent &&
                    commandResponseBody != null &&
                    commandResponseBody.FirmwareUpdateSession != null)
                {
                    firmwareUpdateSessionHref = commandResponseBody.FirmwareUpdateSession.href;
                }
                else if  (responseStatus == ProcessorResponseStatusCode.BadRequest &&
                    commandResponseBody != null &&
                    commandResponseBody.ErrorCode == (int) BeginFirmwareUpdateSessionCommandErrorType.FirmwareUpdateInProgress)
                {
                    // A BadRequest whose error code says an update is already in progress gets the
                    // generic failure message.
                    UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.UpgradeFailed,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FailedToUpdateFirmwareGeneric, (CultureInfo)null));
                    
                    RefreshProcessorFirmwareStatus();
                }
                else
                {
                    // Every other outcome, including a timeout where the body is null and the
                    // status is still empty, is reported as a missing firmware package.
                    UpdateFirmwareUpgradeProgressStatus(
                        ProcessorFirmwareStatus.UpgradeFailed,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareUpgradeMessage_FirmwareUpgradeFailedFirmwarePackageMissing, (CultureInfo)null));
                    
                    RefreshProcessorFirmwareStatus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed and null is returned; no failure status is
                // reported if the exception happened before one was set.
                Log.LogError(ex);
            }

            return firmwareUpdateSessionHref;
        }

        /// <summary>
        /// Begins the firmware update session with provided href.
        /// </summary>
        /// <param name="href">The href.</param>
        /// <returns>The response body if a final response was received, otherwise <c>null</c>.</returns>
        private BeginFirmwareUpdateSessionCommandResponseBody BeginFirmwareUpdateSessionInternal(string href)
        {
            // Get the server url to pass with the request.
            string serverUrl = GulliverConfiguration.Instance.FirmwareUpgradeCloudServerUrl + FirmwareFileProvider.Instance.FirmwarePackageInformation.Version;
            BeginFirmwareUpdateSessionCommandResponseBody commandResponseBody = null;
            // Handlers are detached before the manager is disposed at the end of this block.
            using (LeapCommunicationManager leapCommunication = new LeapCommunicationManager(Processor, CommunicationClientType))
            {
                // Subscribe for processor reconnection event.
                leapCommunication.ProcessorReconnectEvent += OnProcessorReconnection;
                BeginRemoteProcessorFirmwareUpdateSessionRequest beginFirmwareRequest = new BeginRemoteProcessorFirmwareUpdateSessionRequest(href, serverUrl, clientTag);
                // Subscribed before the request is sent, so a tagged final response that arrives
                // during the send is still recorded.
                leapCommunication.ResponseReceived += CommunicationManager_ResponseReceived;
                // Blocks for the delayed response and then for up to 10 more minutes in
                // WaitForFinalResponse, with both handlers still attached.
                commandResponseBody = HandleBeginFirmwareUpdateSessionResponse(leapCommunication.SendRequestAndGetBackResponse<BeginFirmwareUpdateSessionCommandResponse>(beginFirmwareRequest));
                leapCommunication.ResponseReceived -= CommunicationManager_ResponseReceived;
                leapCommunication.ProcessorReconnectEvent -= OnProcessorReconnection;
            }

            return commandResponseBody;
        }

        /// <summary>
        /// Waits for final response from processor or exits when FW download times out.
        /// </summary>
        /// <param name="commandResponse">Begin firmware update session command response message.</param>
        /// <returns>Response body</returns>
        private BeginFirmwareUpdateSessionCommandResponseBody HandleBeginFirmwareUpdateSessionResponse(BeginFirmwareUpdateSessionCommandResponse commandResponse)
        {
            BeginFirmwareUpdateSessionCommandResponseBody commandResponseBody = null;
            // A body is returned only for a DelayedResponse with Accepted status, this instance's
            // tag, a non-null body and a final response that arrives before the timeout; otherwise
            // the result is null.
            if (commandResponse != null && commandResponse.ResponseType == LeapResponseType.DelayedResponse)
            {
                if (commandResponse?.Header?.StatusCode == ProcessorResponseStatusCode.Accepted)
                {
                    if (!string.IsNullOrEmpty(commandResponse?.Header?.ClientTag) &&
                        commandResponse.Header.ClientTag.Equals(clientTag))
                    {
                        // The body comes from the delayed response, while the final status comes
                        // from responseStatus set by the callback.
                        if (commandResponse?.Body != null && WaitForFinalResponse())
                        {
                            commandResponseBody = commandResponse.Body;
                        }
                    }
                }
            }

            return commandResponseBody;
        }

        /// <summary>
        /// Records the status of a response that belongs to this session and signals the waiting thread.
        /// </summary>
        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            // Matching the tag ignores responses that belong to other requests on the same
            // connection.
            if (!string.IsNullOrEmpty(response?.Header?.ClientTag) &&
                response.Header.ClientTag.Equals(clientTag))
            {
                // A missing status becomes empty, and an empty status matches neither check in
                // BeginFirmwareUpgradeProcess.
                responseStatus = response.Header?.StatusCode ?? string.Empty;
                responseWaitHandle.Set();
            }
        }

        /// <summary>
        /// Waits for the final response or exits when FW timeouts.
        /// </summary>
        /// <returns>Indicates if we got a response or timed out</returns>
        public virtual bool WaitForFinalResponse()
        {
            // Waits up to FirmwareDownloadWaitTimeout, 600000 ms or 10 minutes, and returns false
            // on timeout.
            return responseWaitHandle.WaitOne(FirmwareDownloadWaitTimeout);
        }

        /// <summary>
        /// Downloads the firmware meta data file into a temporary folder.
        /// </summary>
        public static async Task<bool> DownloadFirmwareMetaDataFile()
        {
            // The URL is built from the same base URL and package version as the session request,
            // with "/Packages.gz" appended after the version.
            var serverUrl = $"{GulliverConfiguration.Instance.FirmwareUpgradeCloudServerUrl}{FirmwareFileProvider.Instance.FirmwarePackageInformation.Version}/Packages.gz";
            bool isDownloaded = false;

            // The temporary directory is disposed when the method returns, so only a success flag
            // is returned and never the saved path.
            using var tempDirectory = new TempDirectory();
            var fileSavePath = Path.Combine(tempDirectory.DirectoryName, "Packages.gz");
            Log.LogInformation("Downloading of meta data file at url {Url} started", serverUrl);

            try
            {
                // CancellationToken.None means this download cannot be cancelled from here.
                await CommonServicesContainer.GetFileDownloadService().DownloadFileAsync(
                    serverUrl,
                    fileSavePath,
                    CancellationToken.None);

                isDownloaded = true;

                Log.LogInformation("Metadata file is downloaded and saved at path {FilePath}.", fileSavePath);
            }
            catch (Exception e)
            {
                // Any download failure is logged and makes the method return false.
                Log.LogError(e, "Exception occurred while downloading metadata file");
            }

            return isDownloaded;
        }
    }
}
