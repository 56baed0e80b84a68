/*
 * Starts timed debug logging on every activated processor in the current project, then records
 * when logging began and for how many hours.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class ProcessorDebugLoggingStarter
    {
        #region Private Properties
        private static ILogger<ProcessorDebugLoggingStarter> Log => BelridorLogging<ProcessorDebugLoggingStarter>.Log;
        #endregion Private Properties

        #region Public Methods
        public static ProcessorDebugLoggingStarter Create()
        {
            return new ProcessorDebugLoggingStarter();
        }

        public void StartLogging(string hours)
        {
            // Taken before any request is sent, so the recorded start time does not include
            // network delay.
            var loggingTime = DateTime.UtcNow;
            // No validation is done: "4" becomes "4:00:00", and any other text is sent as is.
            string endTime = hours + ":00:00";
            var procesorDebugLogger = new ProcessorDebugLogger();
            foreach (var processorSystem in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                // Systems are handled one after another, while processors within a system run in
                // parallel and share one logger instance.
                System.Threading.Tasks.Parallel.ForEach(processorSystem.ProcessorModelViewCollection, processorModelView =>
                {
                    if (processorModelView.IsActivated)
                    {
                        try
                        {
                            procesorDebugLogger.StartLoggingForDuration(processorModelView, endTime);
                        }
                        catch (Exception ex)
                        {
                            // One processor's failure is logged here, after the logger already
                            // logged it, and does not stop the others.
                            Log.LogError(ex);
                        }
                    }
                });
            }
            // A non-numeric hours value still sends the requests but records no time or hours.
            if (int.TryParse(hours, out int logginghours))
            {
                ProjectModelView.GetInstance.UpdateLoggingTimeAndHours(logginghours, loggingTime);
            }
        }
        #endregion Public Methods
    }
}
