/*
 * Reads a device's firmware image definition from a processor over a LEAP connection that is
 * opened and disposed within the call. It sends the request, waits up to the given timeout for a
 * two-part reply, and returns the image only when the final status is "200 OK". Every other
 * outcome is logged and yields null: a null response, another status, or an exception.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers
{
    [BelridorLogging]
    public class FirmwareImageDefinitionRequestHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Read firmware image definition from the processor for respective device
        /// </summary>
        /// <returns>Firmware image, or null when it could not be read</returns>
        public FirmwareImage ReadFirmwareImageDefinition(string firmwareHref, ProcessorModelView processor, int firmwareImageRequestTimeout)
        {
            // Stays null unless the "200 OK" branch runs, so every failure path returns null.
            FirmwareImage firmwareImage = null;
            LeapCommandRequest request = new ReadFirmwareImageDefinitionCommandRequest(firmwareHref);
            try
            {
                using (LeapCommunicationManager communicationManager = new(processor))
                {
                    // The timeout and the interim status string are handed to the manager, and a
                    // null result is handled below as a failed read.
                    ReadFirmwareImageDefinitionCommandResponse response = communicationManager.SendRequestAndGetBack2PartResponse<ReadFirmwareImageDefinitionCommandResponse>(request, firmwareImageRequestTimeout, "102 Processing");
                    if (response != null)
                    {
                        // A missing header makes this comparison false, so it is treated as an
                        // error and logged rather than thrown.
                        if (response.Header?.StatusCode == "200 OK")
                        {
                            firmwareImage = response.Body.FirmwareImage;
                        }
                        else
                        {
                            Log.LogError("Error in getting device firmware package | IP Address: {IPAddress} | Status code: {StatusCode} | Error Details: {ErrorCode} - {ErrorMessage}", processor.IPAddress, response.Header?.StatusCode, response.Body?.ErrorCode, response.Body?.Message);
                        }
                    }
                    else
                    {
                        Log.LogInformation("Error in getting device firmware package.ReadFirmwareImageDefinitionCommandResponse is null");
                    }
                }
            }
            catch (Exception ex)
            {
                // Connection, send and parse exceptions are logged and swallowed, so callers only
                // ever see a null result.
                Log.LogError(ex, "class: DeviceRequestHandler | Error while reading firmware image definition for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }
            return firmwareImage;
        }

    }
}
