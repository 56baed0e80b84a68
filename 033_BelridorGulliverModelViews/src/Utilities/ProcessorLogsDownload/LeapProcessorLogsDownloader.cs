/*
 * Asks a processor on the local network to build a support file package, then copies the package
 * to a local path over SFTP. DownloadProcessorLogs sends the request through a
 * LeapCommunicationManager. The reply either comes back at once or, after a "102 Processing"
 * reply, arrives later through the ResponseReceived event, which releases the base class wait
 * handle. Both routes end in HandleSupportFileResponse, which on success fills connectionInfo and
 * sets isLogsGenerated. Only then does GetFile pass connectionInfo to the SFTP manager, so those
 * two fields must be set in that order within one call.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload
{
    [BelridorLogging]
    public class LeapProcessorLogsDownloader : ProcessorLogsDownloaderBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Stored here because UpdateConnectionInfo, which may run from the response event, reads
        /// it rather than receiving it as a parameter.
        /// </summary>
        private string targetFilePath;
        private const string SftpProcLogPrivateKey =  "<sftp-private-key-password>";
        /// <summary>
        /// Name of the private key embedded as a manifest resource in this assembly; it is read
        /// again on every successful request.
        /// </summary>
        private const string SupportPrivateKeyResourcePath = "Belridor.Gulliver.ModelViews.Utilities.id_rsa";
        /// <summary>
        /// The FilePackage protocol must equal this string exactly, using case-sensitive
        /// comparison, or the response is rejected.
        /// </summary>
        private const string SftpProtocol = "sftp";
        /// <summary>
        /// Assigned only in the same step that sets isLogsGenerated to true, so GetFile always sees
        /// a value built for the current request.
        /// </summary>
        private SftpConnectionInfo connectionInfo;

        public LeapProcessorLogsDownloader(ProcessorModelView processor) : base(processor)
        {

        }

        protected override CommunicationClientType CommunicationClientType
        {
            get
            {
                return CommunicationClientType.LeapCommunicationClient;
            }
        }

        /// <summary>
        /// Used to download processor logs to given target path
        /// </summary>
        /// <param name="targetFilePath">Target file location to save the logs</param>
        public override bool DownloadProcessorLogs(SupportFileTypes supportFileType, string targetFilePath)
        {
            SendSupportFileRequest(supportFileType, targetFilePath);
            // The && short-circuits: GetFile runs only when the processor reported a valid
            // package, and its result, false on SFTP failure, becomes the return value.
            return isLogsGenerated && GetFile();
        }

        #region Support File calls
        private void SendSupportFileRequest(SupportFileTypes supportFileType,
                                            string targetFilePath)
        {
            // Cleared first so that a previous success cannot make this call look successful when
            // no valid response arrives.
            isLogsGenerated = false;
            this.targetFilePath = targetFilePath;

            LeapCommandRequest leapCommandRequest = GetSupportFileRequest(supportFileType);
            using (LeapCommunicationManager leapCommunicationManager =
                                            new LeapCommunicationManager(Processor,
                                                    CommunicationClientType, true))
            {
                try
                {
                    // Subscribed before sending so that a follow-up response raised after the
                    // first reply still reaches the handler.
                    leapCommunicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
                    SupportFileRequestResponse response =
                        leapCommunicationManager.SendRequestAndGetBackResponse<SupportFileRequestResponse>(leapCommandRequest);
                    // 102 Processing means the package is still being built, so the final result
                    // comes through the event and WaitHandler blocks up to the base timeout. If
                    // the timeout passes with no event, isLogsGenerated stays false and nothing is
                    // fetched.
                    if (response != null && response.IsValid() && response.Header.StatusCode == "102 Processing")
                    {
                        WaitHandler();
                    }
                    else
                    {
                        // Any other immediate reply, including null, is treated as the final
                        // answer.
                        HandleSupportFileResponse(response);
                    }
                }
                finally
                {
                    // Removed in finally so the handler is detached even when sending throws.
                    leapCommunicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
                }
            }
        }

        private SupportFileRequestBase GetSupportFileRequest(SupportFileTypes supportFileType)
        {
            // Always builds the local request type; supportFileType is passed through unchanged.
            return new SupportFileLocalRequest(supportFileType);
        }

        private void HandleSupportFileResponse(SupportFileRequestResponse supportFileRequestResponse)
        {
            if (supportFileRequestResponse != null)
            {
                // Only 201 Created with a package that passes IsSupportFileResponseValid counts as
                // success. A 201 with a bad package is logged by that check and leaves
                // isLogsGenerated false.
                if (supportFileRequestResponse.IsValid() && supportFileRequestResponse.Header.StatusCode == "201 Created")
                {
                    if (IsSupportFileResponseValid(supportFileRequestResponse))
                    {
                        Log.LogInformation("Successfully retrieved support file package location | Processor: {IPAddress} | StatusCode: {StatusCode}",
                                          Processor.IPAddress,
                                          supportFileRequestResponse.Header.StatusCode);
                        UpdateConnectionInfo(supportFileRequestResponse);
                        isLogsGenerated = true;
                    }
                }
                else if (supportFileRequestResponse.CommuniqueType == "ExceptionResponse")
                {
                    Log.LogError("Error Code: {ErrorCode} | Message: {ErrorMessage}",
                                  supportFileRequestResponse.Body.ErrorCode,
                                  supportFileRequestResponse.Body.Message);
                }
                else
                {
                    // Any other status is logged with its status code, including a 201 whose
                    // IsValid check failed.
                    Log.LogError("Error in retrieving logs from Processor: {IPAddress} | StatusCode: {StatusCode}",
                                  Processor.IPAddress,
                                  supportFileRequestResponse.Header.StatusCode);
                }
            }
            else
            {
                Log.LogError("Error in retrieving logs from Processor {IPAddress}. supportFileRequestResponse is null",
                              Processor.IPAddress);
            }
        }

        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            // The event may carry other response types; only support file responses are handled,
            // and only they release the wait.
            if (response != null && response.ResponseType == LeapResponseType.SupportFileCommandResponse)
            {
                HandleSupportFileResponse(response as SupportFileRequestResponse);
                // Set after handling, so isLogsGenerated and connectionInfo are already updated
                // when WaitHandler returns.
                responseWaitHandle.Set();
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one error is logged: a
        /// missing package, then a blank path or username, then a protocol other than sftp. For
        /// example, a package with a path and username but protocol "scp" passes the first two
        /// checks and fails the third.
        /// </summary>
        private bool IsSupportFileResponseValid(SupportFileRequestResponse supportFileRequestResponse)
        {
            bool isResponseValid = true;

            if (supportFileRequestResponse.Body.FilePackage == null)
            {
                Log.LogError("Support file response is not valid for Processor: {IPAddress}. FilePackage is null",
                              Processor.IPAddress);
                isResponseValid = false;
            }
            else if (string.IsNullOrWhiteSpace(supportFileRequestResponse.Body.FilePackage.Path) || string.IsNullOrWhiteSpace(supportFileRequestResponse.Body.FilePackage.Username))
            {
                Log.LogError("Support file path and username are missing in response for Processor: {IPAddress}",
                              Processor.IPAddress);
                isResponseValid = false;
            }
            else if (supportFileRequestResponse.Body.FilePackage.Protocol != SftpProtocol)
            {
                Log.LogError("Support file response is not valid for Processor: {IPAddress}. Protocol returned is {Protocol}",
                              Processor.IPAddress,
                              supportFileRequestResponse.Body.FilePackage.Protocol);
                isResponseValid = false;
            }

            return isResponseValid;
        }

        /// <summary>
        /// Combines the processor's own IP address and the configured SFTP port with the username
        /// and source path from the response and the target path stored by SendSupportFileRequest.
        /// </summary>
        private void UpdateConnectionInfo(SupportFileRequestResponse supportFileRequestResponse)
        {
            connectionInfo = new SftpConnectionInfo()
            {
                HostIPAddress = Processor.IPAddress.ToString(),
                PortNumber = GulliverConfiguration.Instance.SFTPPortForProcessorSupportFile,
                UserName = supportFileRequestResponse.Body.FilePackage.Username,
                SourceFilePath = supportFileRequestResponse.Body.FilePackage.Path,
                TargetFilePath = targetFilePath,
                PrivateKey = GetPrivateKeyFromFilePath(SupportPrivateKeyResourcePath),
                PrivateKeyPassword = SftpProcLogPrivateKey
            };
        }
        /// <summary>
        /// Despite the method name, this reads a manifest resource embedded in the executing
        /// assembly, not a file on disk, and returns its full contents as bytes.
        /// </summary>
        private byte[] GetPrivateKeyFromFilePath(string supportPrivateKeyResourcePath)
        {
            using (Stream str = Assembly.GetExecutingAssembly().GetManifestResourceStream(supportPrivateKeyResourcePath))
            {
                using (var memoryStream = new MemoryStream())
                {
                    str.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
        #endregion Support File calls
        /// <summary>
        /// Called only after a successful response, so connectionInfo holds the current request's
        /// details; returns whatever the SFTP manager reports.
        /// </summary>
        protected virtual bool GetFile()
        {
            return SftpSenderManager.Instance.GetFile(connectionInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // Guarded by isDisposed so that repeated Dispose calls release the wait handle only
            // once.
            if (!isDisposed)
            {
                responseWaitHandle.Dispose();
                isDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
