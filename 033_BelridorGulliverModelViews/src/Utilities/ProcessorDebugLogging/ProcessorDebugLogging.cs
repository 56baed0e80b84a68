/*
 * Turns on debug logging on a processor until a given end time, using a single LEAP connection. It
 * first reads the processor's device definitions, then sends the logging request to the href of
 * the first device returned. It reports success only when that request answers with No Content.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorDebugLogging
{
    [BelridorLogging]
    public class ProcessorDebugLogging : IProcessorDebugLogging
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Triggers debug logging request on the given processor for the given period.
        /// </summary>
        /// <param name="endTime"></param>
        /// <param name="processor"></param>
        /// <returns></returns>
        public bool StartLoggingForDuration(string endTime, ProcessorModelView processor)
        {
            // Starts empty, so a failed read leaves no device to address and the method returns
            // false.
            List<DeviceDefinition> deviceDefinitions = new List<DeviceDefinition>();
            LeapCommandRequest readDeviceDefinitionRequest = new ReadDeviceDefinitionRequest(processor.SerialNumber.ToString());
            using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor, processor.CommunicationClientType))
            {
                ReadMultipleDeviceDefinitionCommandResponse? readDeviceDefinitionCommandResponse = communicationManager.SendRequestAndGetBackResponse<ReadMultipleDeviceDefinitionCommandResponse>(readDeviceDefinitionRequest);
                // A null response, a missing header or any status other than OK leaves the list
                // empty.
                if (readDeviceDefinitionCommandResponse != null && readDeviceDefinitionCommandResponse.Header?.StatusCode == ProcessorResponseStatusCode.OK)
                {
                    deviceDefinitions = readDeviceDefinitionCommandResponse.Body.Devices;
                }
                else
                {
                    Log.LogInformation("Error in retrieving devices details from Processor. readDeviceDefinitionCommandResponse is null");
                }

                // Body.Devices may be null even with an OK status, hence the null check; when
                // several devices are returned, only element 0 is used.
                if (deviceDefinitions != null && deviceDefinitions.Count > 0)
                {
                    LeapCommandRequest setLoggingLevelRequest = new ProcessorDebugLoggingRequest(endTime,deviceDefinitions[0].href);
                    SetLoggingLevelCommandResponse? setLoggingLevelCommandResponse = communicationManager.SendRequestAndGetBackResponse<SetLoggingLevelCommandResponse>(setLoggingLevelRequest);
                    // The logging request succeeds only with status NoContent; OK or any other
                    // status is treated as failure.
                    if (setLoggingLevelCommandResponse != null && setLoggingLevelCommandResponse.Header?.StatusCode == ProcessorResponseStatusCode.NoContent)
                    {
                        return true;
                    }

                    Log.LogInformation("Error in retrieving logs from Processor. setLoggingLevelCommandResponse is null");
                }

                return false;
            }
        }
    }
}
