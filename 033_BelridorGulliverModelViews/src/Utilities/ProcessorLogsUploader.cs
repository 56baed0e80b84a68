/*
 * Asks processors to upload their logs to a cloud location and records the outcome in analytics.
 * For each processor it fetches upload metadata (an upload URL and a tracker code) from the cloud
 * API, sends a LEAP support file request carrying that URL, and treats the request as accepted
 * only on a "102 Processing" or "204 NoContent" status. On success it returns the tracker code;
 * otherwise it logs a failure event and returns null.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Belridor.Services.Core.LAPFramework.LeapRequests;

namespace Belridor.Gulliver.ModelViews.Utilities;

[BelridorLogging]
public class ProcessorLogsUploader : IProcessorLogsUploader
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Sends the logs upload request to a list of processors and tracks the event to Azure Analytics
    /// </summary>
    /// <param name="processors">The list of processors to send the upload request to</param>
    /// <param name="analyticsEventName">The analytics event name that needs to be tracked to Belridor Azure Analytics</param>
    public async Task SendLogsUploadRequestAndTrackAsync(List<ProcessorModelView> processors, string analyticsEventName)
    {
        // All processors are handled at the same time; because each lambda catches its own
        // exceptions, one failing processor never faults the Task.WhenAll or stops the others. An
        // empty list completes at once.
        await Task.WhenAll(processors.Select(async processor =>
        {
            try
            {
                var trackerCode = await SendLogsUploadRequestAsync(processor);
                var analyticsTrackerCode = "No tracker code";

                if (!string.IsNullOrEmpty(trackerCode))
                {
                    analyticsTrackerCode = trackerCode;
                    Log.LogInformation("Request to upload logs was sent successfully to processor ID: {ProcessorId}, IP Address: {ProcessorIPAddress} and tracker code: {TrackerCode}", 
                                        processor.Id, processor.IPAddress, trackerCode);
                    
                }

                // The event is logged for every processor that did not throw, including failed
                // ones, which carry "No tracker code".
                DaldeVoUtilities.LogAppCenterEvent(analyticsEventName, 
                                                                    new Dictionary<string, string>
                                                                    {
                                                                        { "Tracker Code", analyticsTrackerCode },
                                                                        { "Processor Id", processor.Id.ToString() },
                                                                        { "Processor IP Address", processor.IPAddress.ToString() }
                                                                    });
            }
            catch (Exception ex)
            {
                DaldeVoUtilities.ReportCrash(ex);
                Log.LogError(ex);
            }
        }));
    }
    
    /// <summary>
    /// Sends the logs upload request to a specific processor and returns the IoT tracker code
    /// </summary>
    /// <param name="processorModelView">The processor to send upload request to</param>
    /// <returns>The IoT Tracker code if upload was successful, null otherwise</returns>
    public async Task<string> SendLogsUploadRequestAsync(ProcessorModelView processorModelView)
    {
        // Metadata is fetched per call, so each processor gets its own upload URL and tracker
        // code.
        var supportFileUploadDto = await GetIoTSupportFileUploadDto();

        // The request is pointless without both an upload URL and a tracker code, so a null DTO or
        // an empty field ends here with null and an analytics event that flags which part was
        // missing.
        if (supportFileUploadDto is null || string.IsNullOrEmpty(supportFileUploadDto.UploadUrl) || string.IsNullOrEmpty(supportFileUploadDto.TrackerCode))
        {
            DaldeVoUtilities.LogAppCenterEvent("Processor Logs Upload Failure", new Dictionary<string, string>
            {
                {
                    "Error Details",
                    $"Invalid SupportFileUploadDto - IsDtoNull : {supportFileUploadDto is null}, " +
                    $"IsUploadUrlNullOrEmpty : {string.IsNullOrEmpty(supportFileUploadDto?.UploadUrl)}, " +
                    $"IsTrackerCodeNullOrEmpty : {string.IsNullOrEmpty(supportFileUploadDto?.TrackerCode)}"
                }
            });

            Log.LogWarning("Cannot send request to upload logs for processor ID {ProcessorId} and IP address {ProcessorIPAddress} " +
                           "because the support file upload details are invalid", processorModelView.Id, processorModelView.IPAddress);

            return null;
        }

        var supportFileRequest = GetSupportFileRequest(supportFileUploadDto.UploadUrl);
        // The communication manager is disposed when the method returns, after the response has
        // been read.
        using var communicationManager = new LeapCommunicationManager(processorModelView);
        // The send is called without await, so this method holds its thread until the call returns
        // a response or null.
        var leapResponse = communicationManager.SendRequestAndGetBackResponse<RemoteSupportFileRequestResponse>(supportFileRequest);
        
        // Exact, case-sensitive match on the status text; any other status, a missing header or a
        // null response goes to the failure path.
        if (leapResponse is not null && leapResponse.Header?.StatusCode is ("102 Processing" or "204 NoContent"))
            return supportFileUploadDto.TrackerCode;
        
        HandleLogsUploadRequestFailure(processorModelView, leapResponse);

        return null;
    }

    private static SupportFileRequestBase GetSupportFileRequest(string url) => new SupportFileRemoteRequest(url);
    
    private static async Task<IoTSupportFileUploadDto> GetIoTSupportFileUploadDto()
    {
        return await TelsaTraContainer.GetIotSupportFileUploadApiService()
            .GetLegacySupportFileUploadMetaData();
    }

    /// <summary>
    /// Reports a failed upload request in two forms: a null response gets its own message, and
    /// otherwise the body's error code and message and the header status are put into both the
    /// analytics event and the log.
    /// </summary>
    private static void HandleLogsUploadRequestFailure(ProcessorModelView processorModelView, RemoteSupportFileRequestResponse? response)
    {
        if (response == null)
        {
            DaldeVoUtilities.LogAppCenterEvent("Processor Logs Upload Failure", new Dictionary<string, string>
            {
                { "Error Details", "Failed to send request to upload logs because the processor response (RemoteSupportFileRequestResponse) is null." },
                { "Processor Id", processorModelView.Id.ToString() },
                { "Processor IP Address", processorModelView.IPAddress.ToString() }
            });
            
            Log.LogError("Failed to send log upload request to Processor ID: {ProcessorId} and Processor IPAddress: {ProcessorIPAddress}. Response (RemoteSupportFileRequestResponse) is null", 
                         processorModelView.Id, processorModelView.IPAddress);
            
            return;
        }
        
        var errorDetails =
            $"Failed to send log upload request to processor. Error Code: {response.Body?.ErrorCode} | " +
            $"Message: {response.Body?.Message} | StatusCode : {response.Header?.StatusCode}";

        DaldeVoUtilities.LogAppCenterEvent("Processor Logs Upload Failure", new Dictionary<string, string>
        {
            { "Error Details", errorDetails },
            { "Processor Id", processorModelView.Id.ToString() },
            { "Processor IP Address", processorModelView.IPAddress.ToString() }
        });
                
        Log.LogError("Failed to send log upload request to Processor Id: {ProcessorId} and Processor IPAddress: {ProcessorIPAddress}. " + 
                    "Error Code: {ErrorCode} | Message: {Message} | StatusCode: {StatusCode}", 
                     processorModelView.Id, processorModelView.IPAddress, response.Body?.ErrorCode, response.Body?.Message, response.Header?.StatusCode);
    }
}
