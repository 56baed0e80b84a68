/*
 * Reads device definitions and device status from a lighting-control processor through
 * LeapCommunicationManager. Every request opens its own manager in a using block, sends one
 * request, and catches and logs any exception, so callers receive null, an empty list or a default
 * object. Status comes in three shapes. Fixed lists of hrefs are sent in lazy chunks of fifty.
 * Expanded status is read page by page until the continuation token comes back empty. A single
 * device is read by waiting on a ManualResetEvent that the ResponseReceived handler signals. That
 * last path shares the DeviceStatus property and the wait handle across the instance, so one
 * instance serves one single-device read at a time.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Instance state is used only by ReadDeviceStatus and its event handler; every other method
    /// works from its arguments alone.
    /// </summary>
    [BelridorLogging]
    public class DeviceRequestHandler
    {
        /// <summary>
        /// Availability text written by CommunicationManager_ResponseReceived and returned by
        /// ReadDeviceStatus; it stays null when no "201 Created" reply arrives.
        /// </summary>
        private string DeviceStatus { get; set; }

        public static int DeviceTestCommandTimeOut { get; set; }

        /// <summary>
        /// Starts unsignaled; ReadDeviceStatus resets it and the response handler sets it. Because
        /// a manual-reset event stays signaled, a reply that arrives before WaitOne still releases
        /// the wait at once.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandle = new(false);

        /// <summary>
        /// Size of each batch of hrefs sent per request in GetDeviceStatus.
        /// </summary>
        internal const int LimitOfDevicesToRequestForDeviceStatus = 50;

        /// <summary>
        /// Default wait in milliseconds for ReadDeviceStatus, so 20000 gives 20 seconds.
        /// </summary>
        private const int deviceStatusCommandTimeOut = 20000;

        /// <summary>
        /// Asks the processor for the definition matching its own serial number and returns the
        /// first device, or null when the response is missing, invalid or the call throws.
        /// </summary>
        internal DeviceDefinition ReadDeviceDefinition(ProcessorModelView processor)
        {
            DeviceDefinition deviceDefinition = null;
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var response = communicationManager.SendRequestAndGetBackResponse<ReadMultipleDeviceDefinitionCommandResponse>(new ReadDeviceDefinitionRequest(processor.SerialNumber.ToString()));
                    if (response != null && response.IsValid() && response.Body != null && response.Body.Devices != null)
                    {
                        // FirstOrDefault yields null when the device list is empty.
                        deviceDefinition = response.Body.Devices.FirstOrDefault();
                    }
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device definition for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }
            return deviceDefinition;
        }

        /// <summary>
        /// Same request as ReadDeviceDefinition, but the returned object is never null and also
        /// carries the header status code, so callers can tell a failed reply from an empty one.
        /// </summary>
        internal DeviceDefinitionStatus ReadDeviceDefinitionWithStatus(ProcessorModelView processor)
        {
            DeviceDefinitionStatus deviceDefinitionStatus = new DeviceDefinitionStatus { DeviceDefinition = null };


            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var response = communicationManager.SendRequestAndGetBackResponse<ReadMultipleDeviceDefinitionCommandResponse>(new ReadDeviceDefinitionRequest(processor.SerialNumber.ToString()));
                    if (response != null && response.IsValid() && response.Body != null && response.Body.Devices != null)
                    {
                        deviceDefinitionStatus.DeviceDefinition = response.Body.Devices.FirstOrDefault();
                    }
                    // Set even when the body is unusable; it is null when no response came back,
                    // and it keeps its default when an exception is thrown first.
                    deviceDefinitionStatus.StatusCode = response?.Header?.StatusCode;
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device definition for processor: {ProcessorPath} IP: {IPAddress}", processor.FullPathWithoutRootArea, processor.IPAddress);
            }
            return deviceDefinitionStatus;
        }

        /// <summary>
        /// Looks up definitions for any serial number through the given processor. The result
        /// starts as an empty list, so callers never receive null.
        /// </summary>
        public List<DeviceDefinition> ReadDeviceDefinitions(ProcessorModelView processor, string serialNumber)
        {
            List<DeviceDefinition> deviceDefinitionList = new List<DeviceDefinition>();
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var deviceDefinitionResponse = communicationManager.SendRequestAndGetBackResponse<ReadMultipleDeviceDefinitionCommandResponse>(new ReadDeviceDefinitionRequest(serialNumber));

                    if (deviceDefinitionResponse != null)
                    {
                        if (deviceDefinitionResponse.IsValid() && deviceDefinitionResponse.Body != null && deviceDefinitionResponse.Body.Devices != null)
                        {
                            // Returns the response's own Devices list rather than the empty list
                            // created above.
                            deviceDefinitionList = deviceDefinitionResponse.Body.Devices;
                        }
                        else
                        {
                            // An invalid reply logs the header status and the body's error code
                            // and message; the empty list is still returned.
                            Log.LogError("Error in getting device definition | Serial number: {SerialNumber} | Status code: {StatusCode} | Error Details: {ErrorCode} - {ErrorMessage}",
                                serialNumber, deviceDefinitionResponse.Header.StatusCode, deviceDefinitionResponse.Body?.ErrorCode, deviceDefinitionResponse.Body?.Message);
                        }
                    }
                    else
                    {
                        Log.LogInformation("deviceDefinitionResponse received from procesor is null");
                    }
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device definitions for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return deviceDefinitionList;
        }

        /// <summary>
        /// Lazy iterator that sends at most fifty hrefs per request, each over a new connection.
        /// With 120 hrefs, the chunks cover 0–49, 50–99 and 100–119, and the counter reaches 150
        /// and stops the loop. The sequence is enumerated again by Count and Skip on every pass.
        /// </summary>
        internal IEnumerable<List<DeviceStatus>> GetDeviceStatus(ProcessorModelView processor, IEnumerable<string> deviceHrefs)
        {
            int countOfDevicesRequested = 0;
            while (countOfDevicesRequested < deviceHrefs.Count())
            {
                // Split device hrefs to create chunks of 50 devices
                var chunkedDeviceHrefs = deviceHrefs.Skip(countOfDevicesRequested).Take(LimitOfDevicesToRequestForDeviceStatus);
                // The counter advances by the full limit even after a short last chunk, which only
                // serves to end the loop.
                countOfDevicesRequested += LimitOfDevicesToRequestForDeviceStatus;

                // A failed or invalid chunk yields nothing and enumeration moves on to the next
                // chunk, so the output can have fewer batches than were requested.
                var response = GetDeviceStatusInternal(processor, chunkedDeviceHrefs);

                if (response != null && response.IsValid() && response.Body != null && response.Body.DeviceStatuses != null)
                {
                    yield return response.Body.DeviceStatuses;
                }
            }
        }

        /// <summary>
        /// Sends a status command for one device and returns its availability, or null when there
        /// is no reply, a timeout, an error reply or an exception.
        /// </summary>
        public string ReadDeviceStatus(string deviceId, ProcessorModelView processor, int deviceTimeout = deviceStatusCommandTimeOut)
        {
            // Clearing the result and unsignaling the handle before sending keeps an earlier
            // call's result or signal from leaking into this one.
            DeviceStatus = null;
            responseWaitHandle.Reset();
            LeapCommandRequest deviceCommand = new DeviceStatusCommandRequest(deviceId);
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    // Subscribing before the send ensures the asynchronous follow-up reply cannot
                    // be missed.
                    communicationManager.ResponseReceived += CommunicationManager_ResponseReceived;

                    var firstResponse = communicationManager.SendRequestAndGetBackResponse<ReadDeviceStatusCommandResponse>(deviceCommand);

                    // Waits only when the first reply is "102 Processing"; any other first reply
                    // returns whatever DeviceStatus holds at once, normally null.
                    if (firstResponse != null && firstResponse.IsValid() && firstResponse.Header.StatusCode == "102 Processing")
                    {
                        // On timeout the wait simply returns and DeviceStatus is still null.
                        responseWaitHandle.WaitOne(deviceTimeout);
                    }

                    communicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device status for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }
            return DeviceStatus;
        }

        /// <summary>
        /// Uses the given client type when constructing the communication manager.
        /// </summary>
        public DeviceExpandedStatusResult GetMultipleDeviceStatus(ProcessorModelView processor, CommunicationClientType clientType)
        {
            var response = GetMultipleDeviceStatusInternal(processor, clientType);

            return GetDeviceExpandedStatusResultFromResponse(response);
        }

        /// <summary>
        /// Uses the communication manager's default constructor path.
        /// </summary>
        public DeviceExpandedStatusResult GetMultipleDeviceStatus(ProcessorModelView processor)
        {
            var response = GetMultipleDeviceStatusInternal(processor);

            return GetDeviceExpandedStatusResultFromResponse(response);
        }

        /// <summary>
        /// Pulls every page before returning, so the call blocks until the last continuation token
        /// is consumed, and one flat list is returned.
        /// </summary>
        public static List<DeviceExpandedStatus> GetDeviceExpandedStatuses(ProcessorModelView processor, string linkHref)
        {
            return GetPagedDeviceExpandedStatuses(processor, linkHref).SelectMany((List<DeviceExpandedStatus> pagedResponse) => pagedResponse).ToList();
        }

        /// <summary>
        /// The first request goes out with an empty token to get the first page.
        /// </summary>
        private static IEnumerable<List<DeviceExpandedStatus>> GetPagedDeviceExpandedStatuses(ProcessorModelView processor, string linkHref)
        {
            string continuationToken = string.Empty;

            do
            {
                // Continuation token handling
                var deviceResponse = GetDeviceExpandedStatusInternal(processor, linkHref, continuationToken);

                // Cleanup continuation token for next request
                continuationToken = string.Empty;

                // Check for null or invalid response
                if (deviceResponse == null || !deviceResponse.IsValid())
                {
                    // Stops at the first null or invalid page; pages already yielded remain with
                    // the caller, so a failure mid-way gives a partial list.
                    break;
                }

                // Return device expanded status response
                if (deviceResponse.Body != null && deviceResponse.Body.DeviceExpandedStatuses != null)
                {
                    yield return deviceResponse.Body.DeviceExpandedStatuses;
                }

                // Check for and set continuation token for the next request according to response
                if (deviceResponse.Header.Paging != null)
                {
                    // A non-empty token here triggers another request for the next page.
                    continuationToken = deviceResponse.Header.Paging.ContinuationToken;
                }
            } while (!string.IsNullOrEmpty(continuationToken));
        }

        /// <summary>
        /// Returns null for a missing or invalid response. A valid response with no statuses gives
        /// an empty collection plus the header status code.
        /// </summary>
        private DeviceExpandedStatusResult GetDeviceExpandedStatusResultFromResponse(MultipleDeviceStatusCommandResponse commandResponse)
        {
            DeviceExpandedStatusResult deviceExpandedStatusResult = null;

            if (commandResponse != null && commandResponse.IsValid())
            {
                List<DeviceExpandedStatus> deviceExpandedStatusList = new List<DeviceExpandedStatus>();

                if (commandResponse.Body != null && commandResponse.Body.DeviceExpandedStatuses != null)
                {
                    deviceExpandedStatusList.AddRange(commandResponse.Body.DeviceExpandedStatuses);
                }

                deviceExpandedStatusResult = new DeviceExpandedStatusResult
                {
                    StatusCode = commandResponse.Header.StatusCode,
                    DeviceExpandedStatusesCollection = deviceExpandedStatusList
                };
            }

            return deviceExpandedStatusResult;
        }

        /// <summary>
        /// Resolves the shared logger on each access through BelridorLogging.
        /// </summary>
        private static ILogger<DeviceRequestHandler> Log
        {
            get { return BelridorLogging<DeviceRequestHandler>.Log; }
        }

        /// <summary>
        /// Sends one chunk of hrefs in a single status request. It returns null when the call
        /// throws, which GetDeviceStatus treats as a skipped chunk.
        /// </summary>
        private static ReadMultipleDeviceStatusCommandResponse GetDeviceStatusInternal(ProcessorModelView processor, IEnumerable<string> deviceHrefs)
        {
            ReadMultipleDeviceStatusCommandResponse commandResponse = null;
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    LeapCommandRequest deviceCommand = new DeviceStatusCommandRequest(deviceHrefs);
                    commandResponse = communicationManager.SendRequestAndGetBackResponse<ReadMultipleDeviceStatusCommandResponse>(deviceCommand);
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device status devices on processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return commandResponse;
        }

        /// <summary>
        /// Requests one page of expanded status for linkHref, passing the token from the previous
        /// page.
        /// </summary>
        private static MultipleDeviceExpandedStatusCommandResponse GetDeviceExpandedStatusInternal(ProcessorModelView processor, string linkHref, string continuationToken)
        {
            MultipleDeviceExpandedStatusCommandResponse commandResponse = null;
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    LeapCommandRequest deviceCommand = new DeviceStatusExpandedCommandRequest(linkHref, continuationToken);
                    commandResponse = communicationManager.SendRequestAndGetBackResponse<MultipleDeviceExpandedStatusCommandResponse>(deviceCommand);
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading device status devices on processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return commandResponse;
        }

        /// <summary>
        /// Completes the wait in ReadDeviceStatus. Only success-type responses are handled, and
        /// every branch among them sets the handle, so error replies also release the waiter.
        /// Responses of other types leave the waiter blocked until the timeout.
        /// </summary>
        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            if (response != null && response.ResponseType == LeapResponseType.SuccessResponse)
            {
                var statusResponse = (ReadDeviceStatusCommandResponse)response;
                // Only "201 Created" carries a usable availability value; everything else is
                // logged and DeviceStatus stays null.
                if (statusResponse.Header.StatusCode == "201 Created")
                {
                    DeviceStatus = statusResponse.Body.DeviceStatus.Availability;
                }
                else if (statusResponse.CommuniqueType == "ExceptionResponse")
                {
                    Log.LogError("Error Code: {ErrorCode} | Message: {ErrorMessage}", statusResponse.Body.ErrorCode, statusResponse.Body.Message);
                }
                else
                {
                    Log.LogError("Error in fetching Oblania device status: StatusCode: {StatusCode}", statusResponse.Header.StatusCode);
                }

                responseWaitHandle.Set();
            }
        }

        /// <summary>
        /// Identical to the overload below except that the connection is built with the caller's
        /// client type.
        /// </summary>
        private MultipleDeviceStatusCommandResponse GetMultipleDeviceStatusInternal(ProcessorModelView processor, CommunicationClientType clientType)
        {
            MultipleDeviceStatusCommandResponse commandResponse = null;
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor, clientType))
                {
                    LeapCommandRequest multipleDeviceStatus = new MultipleDeviceStatusCommandRequest();
                    commandResponse = communicationManager.SendRequestAndGetBackResponse<MultipleDeviceStatusCommandResponse>(multipleDeviceStatus);
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading multiple device status devices on processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return commandResponse;
        }

        /// <summary>
        /// Sends the request with no parameters, reading every device's expanded status in one
        /// response; there is no paging here, unlike GetPagedDeviceExpandedStatuses.
        /// </summary>
        private MultipleDeviceStatusCommandResponse GetMultipleDeviceStatusInternal(ProcessorModelView processor)
        {
            MultipleDeviceStatusCommandResponse commandResponse = null;

            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    LeapCommandRequest multipleDeviceStatus = new MultipleDeviceStatusCommandRequest();
                    commandResponse = communicationManager.SendRequestAndGetBackResponse<MultipleDeviceStatusCommandResponse>(multipleDeviceStatus);
                }
            }
            catch (Exception error)
            {
                Log.LogError(error, "class: DeviceRequestHandler | Error while reading multiple device status devices on processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return commandResponse;
        }
    }
}
