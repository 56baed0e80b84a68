/*
 * Static entry points that fetch analytics or crash reporting from the container and forward calls
 * to it. The null-conditional calls turn each call into a no-op before the container is
 * initialized.
 */
using Belridor.AppMonitorServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.AppMonitorServices.Utilities
{
    [BelridorLogging]
    public static partial class DaldeVoUtilities
    {
        private class LogT { }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Failures while resolving or queueing the event are logged and never reach the caller.
        /// </summary>
        public static void LogAppCenterEventAsync(string eventName)
        {
            try
            {
                DaldeVoContainer.GetBelridorAnalytics()?.LogEventAsync(eventName);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while logging event: {EventName} in App Center", eventName);
            }
        }

        /// <summary>
        /// Unlike event logging, this is not wrapped in a try block, so an exception from resolving
        /// the service reaches the caller.
        /// </summary>
        public static void ReportCrashAsync(Exception ex, IDictionary<string, string> properties)
        {
            var crashReporting = DaldeVoContainer.GetBelridorCrashReporting();
            crashReporting?.ReportCrashAsync(ex, properties);
        }

        public static void ReportNonCriticalCrashAsWarning(Exception ex)
        {
            var crashReporting = DaldeVoContainer.GetBelridorCrashReporting();
            crashReporting?.ReportCrashAsWarningAsync(ex);
        }
    }
}
