/*
 * Serializes GUI request messages to JSON and delivers them to the background sync service over a
 * named pipe, either waiting for one reply or sending without waiting. Each public call does the
 * same steps. It fills in a missing timestamp, checks that the service is running unless in test
 * mode, and fetches an IIpcClient from the services container. It then connects, sends, and in a
 * finally block stops the client, so no connection outlives a call. The client sits in one field
 * that every call overwrites. Failures are logged and become an empty reply or a false result
 * rather than exceptions.
 */
using System;
using System.Threading.Tasks;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ConnectSyncService;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication
{
    [BelridorLogging]
    public class GuiToConnectSyncCommunicationService : IGuiToConnectSyncServiceCommunicationService
    {
        /// <summary>
        /// Null until the first connect, then replaced on every connect and stopped at the end of
        /// each public call if it is still connected.
        /// </summary>
        private IIpcClient communicationClient;

        public bool IsConnected => communicationClient != null && communicationClient.IsConnected;

        /// <summary>
        /// When true, requests skip the check that the sync service is running and go straight to
        /// the pipe.
        /// </summary>
        public bool IsInTestMode { get; set; }

        private static ILogger<GuiToConnectSyncCommunicationService> Log => BelridorLogging<GuiToConnectSyncCommunicationService>.Log;

        /// <summary>
        /// Connecting to Service for GUI
        /// </summary>
        /// <param name="pipeName"></param>
        private void ConnectToService(string pipeName)
        {
            // A client is fetched again for every connect; the previous one is overwritten, having
            // been stopped by the last call if it was still connected.
            communicationClient = PlaceFirstServicesContainer.GetCSSCommunicationClient(pipeName);
            // The null-conditional call skips starting when the container returned no client.
            communicationClient?.Start();
        }

        /// <summary>
        /// Connecting to Service for GUI
        /// </summary>
        /// <param name="pipeName"></param>
        private async Task ConnectToServiceAsync(string pipeName)
        {
            communicationClient = PlaceFirstServicesContainer.GetCSSCommunicationClient(pipeName);
            if(communicationClient != null)
            {
                await communicationClient.StartAsync();
            }
        }

        /// <summary>
        /// Send a message to Service
        /// </summary>
        /// <param name="message"></param>
        private void SendMessageIfCSSRunning(string message)
        {
            // When the client is missing or not connected, nothing is sent and no error is raised.
            if (communicationClient != null && communicationClient.IsConnected)
            {
                try
                {
                    communicationClient.Send(message);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Place-First | An error occurred while communicating with Sync Service");
                    // Rethrown after logging so that SendRequestToConnectSyncService catches it
                    // and returns false.
                    throw;
                }
            }
        }

        /// <summary>
        /// Disconnect from Service for GUI
        /// </summary>
        private void DisconnectFromService()
        {
            // GUI disconnectes from Service server
            if (communicationClient != null && communicationClient.IsConnected)
            {
                // Stop is skipped for a client that never connected or has already dropped.
                communicationClient.Stop();
            }
        }

        /// <summary>
        /// Waits for the raw reply text, then parses it into a message with the given payload type.
        /// A parse failure only logs a warning, and that includes the empty text returned after a
        /// timeout or an error. The method then still returns whatever TryParse put in its out
        /// parameter.
        /// </summary>
        public async Task<PlaceFirstMessageDto> SendRequestAndGetResponse(PlaceFirstMessageDto guiToConnectSyncRequestDto, Type type)
        {
            string syncServiceResponse = await SendRequestAndGetResponse(guiToConnectSyncRequestDto);
            if (!PlaceFirstMessageDto.TryParse(syncServiceResponse, out PlaceFirstMessageDto placeFirstMessageDto, type))
            {
                Log.LogWarning("Place-First | {SyncServiceResponse} Response is not in correct form", syncServiceResponse);
            }
            return placeFirstMessageDto;
        }

        /// <summary>
        /// Send the request from UI to Connect Sync Service
        /// </summary>
        /// <param name="guiToConnectSyncRequestDto"></param>
        /// <param name="timeoutMilliseconds">Number of milliseconds to wait till the response is received from Connect Sync Service</param>
        /// <returns></returns>
        public async Task<string> SendRequestAndGetResponse(PlaceFirstMessageDto guiToConnectSyncRequestDto,
            long timeoutMilliseconds = IGuiToConnectSyncServiceCommunicationService.SyncServiceResponseTimeout,
            LogLevel logLevel = LogLevel.Information)
        {
            // Stays empty unless a reply arrives, so a timeout, a service that is not running or
            // any error all return an empty string.
            string response = string.Empty;
            try
            {
                // A missing timestamp is filled with local time on the caller's own DTO, so the
                // caller sees the change after the call.
                if (string.IsNullOrEmpty(guiToConnectSyncRequestDto.Timestamp))
                {
                    guiToConnectSyncRequestDto.Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat);
                }

                string connectSyncServiceRequestDto = JsonConvert.SerializeObject(guiToConnectSyncRequestDto);

                Log.LogDebug("Place-First | Checking whether Connect sync service is running.");
                // In test mode the launch check on the service is skipped entirely.
                if (IsInTestMode || ConnectSyncServiceManager.LaunchConnectSyncService())
                {
                    // Connecting waits only as long as the client's own connect timeout.
                    // timeoutMilliseconds applies only to sending and waiting for the reply.
                    await ConnectToServiceAsync(PlaceFirstUtilities.PipeName);
                    Log.Log(logLevel, "Place-First | Sending request to Connect sync service: {ConnectSyncServiceRequestDto}", connectSyncServiceRequestDto);
                    response = SendMessageAndGetResponseInternal(connectSyncServiceRequestDto, timeoutMilliseconds);
                }
                else
                {
                    Log.LogWarning("Place-First | Aborted request since Connect Sync Service is not running!");
                }
            }
            catch (TimeoutException)
            {
                // Example: the default 300000 ms is logged as 300 seconds; integer division drops
                // the remainder, so 1500 ms logs as 1.
                Log.LogWarning("Place-First | Exceeded timeout of {TimeoutSeconds} seconds to get rsponse from sync service", timeoutMilliseconds / 1000);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-First | An error occurred while communicating with Sync Service: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                // Runs on every path, timeouts included, so the pipe is released before the method
                // returns.
                DisconnectFromService();
            }

            return response;
        }

        /// <summary>
        /// Send the request from UI to Connect Sync Service
        /// </summary>
        /// <param name="guiToConnectSyncRequestDto"></param>
        /// <returns></returns>
        public bool SendRequestToConnectSyncService(
            PlaceFirstMessageDto guiToConnectSyncRequestDto, bool startCssIfNotRunning = true)
        {
            // Set whenever the send step returns without throwing; no reply is awaited.
            bool messageSent = false;
            try
            {
                if (string.IsNullOrEmpty(guiToConnectSyncRequestDto.Timestamp))
                {
                    guiToConnectSyncRequestDto.Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat);
                }

                var connectSyncServiceRequestDto = JsonConvert.SerializeObject(guiToConnectSyncRequestDto);

                Log.LogDebug("Place-First | Checking whether Connect sync service is running.");
                // Short-circuit evaluation means LaunchConnectSyncService runs only when
                // IsInTestMode is false and startCssIfNotRunning is true. With false, the
                // request goes straight to the pipe.
                if (IsInTestMode || !startCssIfNotRunning || ConnectSyncServiceManager.LaunchConnectSyncService())
                {
                    Log.LogInformation("Place-First | Sending request to Connect sync service: {ConnectSyncServiceRequestDto}", connectSyncServiceRequestDto);

                    // Send message to Service
                    ConnectToService(PlaceFirstUtilities.PipeName);
                    SendMessageIfCSSRunning(connectSyncServiceRequestDto);
                    messageSent = true;

                    Log.LogDebug("Place-First | Sent request to Connect Sync Service with request DTO: {ConnectSyncServiceRequestDto}", connectSyncServiceRequestDto);
                }
                else
                {
                    Log.LogWarning("Place-First | Aborted request since Connect Sync Service is not running!");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-First | An error occurred while sending message to Connect Sync Service: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                DisconnectFromService();
            }
            return messageSent;
        }

        /// <summary>
        /// Sends the text, then waits at most timeoutMilliseconds for one reply. A TimeoutException
        /// is rethrown so the public caller logs it as a timeout. Any other failure is logged here
        /// and yields an empty string, as does a client that is not connected.
        /// </summary>
        private string SendMessageAndGetResponseInternal(string message, long timeoutMilliseconds)
        {
            string response = string.Empty;
            if (communicationClient != null && communicationClient.IsConnected)
            {
                try
                {
                    communicationClient.Send(message);

                    // Task.Run unwraps the Task<string> that Receive returns, so receiveTask
                    // completes only when the reply has been read.
                    var receiveTask = Task.Run(() =>
                    {
                        return communicationClient.Receive();
                    });

                    //If the receive task is not complete by timeout val provided, then throw an exception.
                    if (receiveTask.Wait(TimeSpan.FromMilliseconds(timeoutMilliseconds)))
                    {
                        // Wait blocks the calling thread. On timeout the pending read is not
                        // cancelled here; it keeps running while the caller stops the client.
                        response = receiveTask.Result;
                    }
                    else
                    {
                        throw new TimeoutException("The function has taken longer than the maximum time allowed.");
                    }
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A fault from the read reaches this point through Wait as an
                    // AggregateException.
                    Log.LogError(ex);
                }
            }
            return response;
        }

    }
}
