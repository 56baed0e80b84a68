/*
 * Changes a wireless link's radio channel on a processor and follows the change until the
 * processor confirms it. It sends a link update, and if the first reply is "102 Processing" it
 * blocks the calling thread on a wait handle. The ResponseReceived handler signals that handle
 * when a later link update response arrives. The method returns "200 OK" when confirmed, "102
 * Processing" when no confirmation came before the timeout, and null when the first reply was
 * missing, invalid or not "102 Processing".
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;

using Microsoft.Extensions.Logging;

using System;
using System.Threading;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers
{
    [BelridorLogging]
    public class CCXLiveChannelChangeRequestHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Shared between the blocked caller and the event handler, which releases the wait.
        /// </summary>
        readonly ManualResetEvent responseWaitHandle = new(false);

        string linkStatus { get; set; }

        public string ReadChannelChangeStatus(ProcessorModelView processor, uint linkID, byte channel, int timeOut)
        {
            // Cleared so that a failed exchange returns null rather than a previous call's result.
            linkStatus = null;
            responseWaitHandle.Reset();
            LeapCommandRequest request = new LinkUpdateRequest(linkID, channel);

            try
            {
				using LeapCommunicationManager communicationManager = new(processor, true);
				// Subscribed before the request is sent, so a follow-up response arriving during
				// the exchange reaches the handler.
				communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
				//Exchange
				LinkUpdateResponse response = communicationManager.SendRequestAndGetBackResponse<LinkUpdateResponse>(request);
				if (response?.IsValid() == true)
				{
					if (response.Header?.StatusCode == "102 Processing")
					{
						linkStatus = response.Header?.StatusCode;
						// The WaitOne result is ignored, so on timeout linkStatus keeps "102
						// Processing".
						responseWaitHandle.WaitOne(timeOut);
					}
				}
				communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
			}
            catch (Exception ex)
            {
                Log.LogError(ex, "class: CCXLiveChannelChangeRequestHandler | Error while reading device status for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }
            return linkStatus;
        }

        void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            if (response != null)
            {
                if (response.ResponseType == LeapResponseType.LinkUpdateResponse)
                {
                    LinkUpdateResponse tempResponse = (LinkUpdateResponse)response;
                    if (tempResponse.Header?.StatusCode == "200 OK")
                    {
                        // Only a confirmation overwrites the status, so error responses leave "102
                        // Processing" for the caller.
                        linkStatus = tempResponse.Header?.StatusCode;
                    }
                    else if (tempResponse.CommuniqueType == "ExceptionResponse" && tempResponse.Body != null)
                    {
                        Log.LogError("Error Code: {ErrorCode} | Message: {ErrorMessage}", tempResponse.Body.ErrorCode, tempResponse.Body.Message);
                    }
                    else
                    {
                        Log.LogError("Error in fetching link status: StatusCode: {StatusCode}", tempResponse.Header?.StatusCode);
                    }
                    // Signalled for every link update response, including errors, so a failure
                    // ends the wait without using up the timeout.
                    responseWaitHandle.Set();
                }
            }
        }
    }
}
