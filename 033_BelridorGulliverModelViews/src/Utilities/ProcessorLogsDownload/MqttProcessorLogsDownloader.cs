/*
 * Asks a processor reached through the MQTT client to upload a support file to a cloud location,
 * then records a tracker code so the upload can be reported later. It first fetches upload
 * metadata from the primary cloud endpoint, sends that URL to the processor and waits for the
 * upload result. If anything on that path fails, it fetches legacy metadata and sends that URL
 * without waiting. On success on either path, AddMetaData stores a ProcessorLogsMetaData record in
 * the ProcessorLogsDetailManager singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;
using Belridor.Gulliver.TelsaTra.Services;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload
{
    [BelridorLogging]
    public class MqttProcessorLogsDownloader : ProcessorLogsDownloaderBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public MqttProcessorLogsDownloader(ProcessorModelView processor) : base(processor)
        {

        }

        protected override CommunicationClientType CommunicationClientType
        {
            get
            {
                return CommunicationClientType.MQTTCommunicationClient;
            }
        }

        public override bool DownloadProcessorLogs(SupportFileTypes supportFileType, string targetFilePath)
        {
            // The timestamped comprehensive type is refused before any cloud or processor call;
            // every other type goes through the same remote request, which does not carry the
            // type.
            if(supportFileType == SupportFileTypes.TimeStampedComprehensiveSupportFile)
            {
                Log.LogInformation("Skipping remote support file request: {SupportFileType} is not supported for remote download", supportFileType);
                return false;
            }

            SendRemoteSupportFileRequest();
            // True means the upload finished on the primary path, or was accepted as processing on
            // the legacy path.
            return isLogsGenerated;
        }

        private void SendRemoteSupportFileRequest()
        {
            isLogsGenerated = false;

            // The primary path returns true only when the upload was confirmed; any failure falls
            // through to the legacy path.
            if (TrySendRemoteSupportFileRequest())
            {
                return;
            }

            // Task.Run moves the async call onto the thread pool and Result blocks until it
            // completes. Exceptions from the legacy call are not caught here and reach the caller
            // wrapped in an AggregateException.
            IoTSupportFileUploadDto iotSupportFileUploadDto = Task.Run(
                () => GetLegacyIoTSupportFileUploadDto()).Result;

            if (iotSupportFileUploadDto is object && !string.IsNullOrEmpty(iotSupportFileUploadDto.UploadUrl))
            {
                // The legacy path does not wait: a 102 Processing reply is taken as success
                // without any final upload result.
                SendRemoteSupportFileRequest(iotSupportFileUploadDto, waitForUpload: false);
                return;
            }

            // Reached when the legacy metadata is null or has no URL; in the null case the URL is
            // logged as null.
            Log.LogError("Error in fetching Support File Upload Meta Data. Url: {UploadUrl}",
                          iotSupportFileUploadDto?.UploadUrl);
        }

        private bool TrySendRemoteSupportFileRequest()
        {
            try
            {
                IoTSupportFileUploadDto iotSupportFileUploadDto = Task.Run(
                    () => GetIoTSupportFileUploadDto()).Result;

                // Null metadata or an empty URL skips the processor request entirely.
                if (iotSupportFileUploadDto == null || string.IsNullOrEmpty(iotSupportFileUploadDto.UploadUrl))
                {
                    Log.LogWarning("Support File Upload Meta Data for the primary upload URL is invalid. Falling back to the legacy upload URL");
                    return false;
                }

                SendRemoteSupportFileRequest(iotSupportFileUploadDto, waitForUpload: true);

                // Example: the processor answers 102, then after uploading sends a response with
                // 204 NoContent, which sets isLogsGenerated. If no event arrives within the
                // timeout, the flag stays false and the legacy path runs.
                if (!isLogsGenerated)
                {
                    Log.LogWarning("Processor: {IPAddress} failed to upload logs to the primary upload URL. Falling back to the legacy upload URL",
                                   Processor.IPAddress);
                }

                return isLogsGenerated;
            }
            catch (Exception exception)
            {
                // Any exception, including one from the metadata call wrapped by Result, is logged
                // and turned into a fallback rather than propagated.
                Log.LogWarning(exception,
                               "Failed to send support file request with the primary upload URL to Processor: {IPAddress}. Falling back to the legacy upload URL",
                               Processor.IPAddress);
                return false;
            }
        }

        private void SendRemoteSupportFileRequest(IoTSupportFileUploadDto iotSupportFileUploadDto, bool waitForUpload)
        {
            // Reset for each attempt, so the legacy attempt starts from false after a failed
            // primary attempt.
            isLogsGenerated = false;

            LeapCommandRequest leapCommandRequest = GetSupportFileRequest(iotSupportFileUploadDto.UploadUrl);
            using (LeapCommunicationManager leapCommunicationManager =
                new LeapCommunicationManager(Processor, CommunicationClientType, true))
            {
                // The event is needed only when waiting for the final upload result, so the legacy
                // path never subscribes.
                if (waitForUpload)
                {
                    leapCommunicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
                }

                RemoteSupportFileRequestResponse response =
                    leapCommunicationManager.SendRequestAndGetBackResponse<RemoteSupportFileRequestResponse>(leapCommandRequest);
                // Header?. handles a reply that has no header; such a reply falls to
                // HandleSupportFileResponse.
                if (response != null && response.IsValid() && response.Header?.StatusCode == "102 Processing")
                {
                    if (waitForUpload)
                    {
                        WaitHandler();
                    }
                    else
                    {
                        isLogsGenerated = true;
                    }
                }
                else
                {
                    // Any other immediate reply is final; a 204 NoContent received here also
                    // counts as success.
                    HandleSupportFileResponse(response);
                }

                if (waitForUpload)
                {
                    leapCommunicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
                }
            }

            if (isLogsGenerated)
            {
                // Metadata is recorded only on success, using the tracker code from the same
                // metadata that supplied the URL the processor was given.
                AddMetaData(iotSupportFileUploadDto);
            }
        }

        private void AddMetaData(IoTSupportFileUploadDto iotSupportFileUploadDto)
        {
            // Type is always GeneralSupportFile, whatever type the caller requested.
            ProcessorLogsMetaData processorLogsMetaData = new ProcessorLogsMetaData()
            {
                MACAddress = Processor.MacAddress,
                TrackerCode = iotSupportFileUploadDto.TrackerCode,
                Type = (int)SupportFileTypes.GeneralSupportFile
            };
            Log.LogInformation("ProcessorLogsMetaData MACAddress : {MACAddress} | Tracker Code : {TrackerCode} | UploadUrl: {UploadUrl}", 
                processorLogsMetaData.MACAddress, 
                processorLogsMetaData.TrackerCode, 
                iotSupportFileUploadDto.UploadUrl);
            // Stored in the process-wide list that CreateJsonFile later writes out.
            Singleton<ProcessorLogsDetailManager>.Instance.AddProcessorMetaData(processorLogsMetaData);
        }

        private static SupportFileRequestBase GetSupportFileRequest(string url)
        {
            return new SupportFileRemoteRequest(url);
        }

        private void HandleSupportFileResponse(RemoteSupportFileRequestResponse remoteSupportFileRequestResponse)
        {
            if (remoteSupportFileRequestResponse != null)
            {
                // 204 NoContent is the only status treated as success.
                if (remoteSupportFileRequestResponse.Header?.StatusCode == "204 NoContent")
                {
                    isLogsGenerated = true;
                }
                else if (remoteSupportFileRequestResponse.CommuniqueType == "ExceptionResponse")
                {
                    Log.LogError("Error Code: {ErrorCode} | Message: {ErrorMessage}",
                                  remoteSupportFileRequestResponse.Body.ErrorCode,
                                  remoteSupportFileRequestResponse.Body.Message);
                }
                else
                {
                    Log.LogError("Error in retrieving logs from Processor: {IPAddress} | StatusCode: {StatusCode}",
                                  Processor.IPAddress,
                                  remoteSupportFileRequestResponse.Header?.StatusCode);
                }
            }
            else
            {
                // A null response is logged at information level and leaves isLogsGenerated false.
                Log.LogInformation("Error in retrieving logs from Processor. remoteSupportFileRequestResponse is null");
            }
        }

        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            // Only remote support file responses are handled and release the wait; all other
            // responses are ignored.
            if (response != null && response.ResponseType == LeapResponseType.RemoteSupportFileCommandResponse)
            {
                HandleSupportFileResponse(response as RemoteSupportFileRequestResponse);
                responseWaitHandle.Set();
            }
        }

        /// <summary>
        /// Both metadata calls pass CancellationToken.None, so they cannot be cancelled from here.
        /// </summary>
        protected virtual async Task<IoTSupportFileUploadDto> GetLegacyIoTSupportFileUploadDto()
        {
            return await TelsaTraContainer.GetIotSupportFileUploadApiService().GetLegacySupportFileUploadMetaData(CancellationToken.None);
        }

        protected virtual async Task<IoTSupportFileUploadDto> GetIoTSupportFileUploadDto()
        {
            return await TelsaTraContainer.GetIotSupportFileUploadApiService().GetSupportFileUploadMetaData(CancellationToken.None);
        }

        protected override void Dispose(bool disposing)
        {
            // Guarded by isDisposed so the wait handle is released only once.
            if (!isDisposed)
            {
                responseWaitHandle.Dispose();
                isDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
