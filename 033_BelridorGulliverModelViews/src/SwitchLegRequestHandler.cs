/*
 * Sends one start or stop identify command for a switch leg controller to a processor and returns
 * its response. Each call opens its own LeapCommunicationManager and disposes it before returning,
 * so nothing is kept between calls. The request always carries the fixed one-minute
 * IdentificationTimeout string. A send failure is logged and yields null; an invalid response is
 * logged as failed but still returned, so callers must check IsValid themselves.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    /// <summary>
    /// Class to send and receive the SwitchLeg Identify messages
    /// </summary>
    public class SwitchLegRequestHandler
    {
        /// <summary>
        /// 1 minute timeout is default
        /// </summary>
        private const string IdentificationTimeout = "00:01:00.00";

        #region Public Methods

        /// <summary>
        /// Method to initiate Start or Stop Identify request
        /// </summary>
        /// <param name="processor">Instance of the processor using which the LAP
        /// Request needs to be sent</param>
        /// <param name="switchLegControllerID">switch leg controller</param>
        /// <param name="isStartIdentify">Flag to specify whether start or stop identify</param>
        public SwitchLegIdentifyCommandResponse? SendStartStopIdentifySwitchLegRequest(
            ProcessorModelView processor, uint switchLegControllerID, bool isStartIdentify)
        {
            // Result
            SwitchLegIdentifyCommandResponse? switchLegIdentifyCommandResponse = null;
            // Exceptions are logged and never rethrown, so callers only see the returned value,
            // which stays null if the send failed.
            try
            {
                // The LeapCommunicationManager is disposed using using directive
                using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
                {
                    // Send any request using this method
                    switchLegIdentifyCommandResponse = communicationManager.SendRequestAndGetBackResponse<SwitchLegIdentifyCommandResponse>(
                        new SwitchLegIdentifyRequest(switchLegControllerID, isStartIdentify, IdentificationTimeout));

                    // Validity only picks the log message; the response is returned either way.
                    if (switchLegIdentifyCommandResponse is not null && switchLegIdentifyCommandResponse.IsValid())
                    {
                        Log.LogInformation("SwitchLegIdentifyRequest is sent successfully for Processor: {IPAddress}", processor.IPAddress);
                    }
                    else
                    {
                        Log.LogInformation("SwitchLegIdentifyRequest failed on Processor: {IPAddress}", processor.IPAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                // The IP address and controller id are logged together so a failure can be matched
                // to the request that caused it.
                Log.LogError(ex, "Exception occurred while sending SwitchLeg identification request: {ProcessorIPAddress} for SwitchLegController id {SwitchLegControllerId}", processor.IPAddress, switchLegControllerID);
            }

            return switchLegIdentifyCommandResponse;
        }

        #endregion Public Methods

        #region Log ILogger instance

        /// <summary>
        /// Gets the ILogger instance
        /// </summary>
        private static ILogger<SwitchLegRequestHandler> Log => BelridorLogging<SwitchLegRequestHandler>.Log;

        #endregion Log ILogger instance
    }
}
