/*
 * Turns on debug logging on one processor until a given end time. It opens a connection, confirms
 * the processor status by setting the connection version, and sends the logging request keyed by
 * the processor's serial number. Any failure is logged and rethrown to the caller.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    internal class ProcessorDebugLogger
    {
        #region Private Properties
        private static ILogger<ProcessorDebugLogger> Log => BelridorLogging<ProcessorDebugLogger>.Log;
        #endregion Private Properties
        #region Public Methods
        public void StartLoggingForDuration(ProcessorModelView processorModelView, string endTime)
        {
            try
            {
                // The connection is disposed on every path. When it is not connected, nothing is
                // sent and no error is raised.
                using (var leapSocket = processorModelView.CreateLeapConnection(CancellationToken.None))
                {
                    if (leapSocket.IsConnected)
                    {
                        var processorStatus = processorModelView.SetLeapVersion(leapSocket);
                        // The request is sent only when the status is Good; any other status
                        // returns quietly.
                        if (processorStatus == ProcessorStatus.Good)
                        {
                            // The serial number, converted to text, is passed as the request's
                            // address argument.
                            var macAddress = processorModelView.SerialNumber.ToString();
                            leapSocket.SendSetLoggingLevelRequest(endTime, macAddress);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown after logging, so the caller also sees and handles the failure.
                Log.LogError(ex);
                throw;
            }
        }
        #endregion Public Methods
    }
}
