/*
 * Implements IAppMonitor by forwarding each call to the static DaldeVoUtilities methods. Callers
 * can then depend on the interface instead of the static container.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.AppMonitorServices.Utilities
{
    [BelridorLogging]
    public class AppMonitorAdapter : IAppMonitor
    {
        private static ILogger<AppMonitorAdapter> Log => BelridorLogging<AppMonitorAdapter>.Log;

        /// <summary>
        /// Returns as soon as the event is queued; delivery happens later, if at all.
        /// </summary>
        public void LogAppCenterEvent(string eventName)
        {
            DaldeVoUtilities.LogAppCenterEventAsync(eventName);
        }

        public void ReportCrash(Exception ex, IDictionary<string, string> properties)
        {
            DaldeVoUtilities.ReportCrashAsync(ex, properties);
        }

        public void ReportNonCriticalCrashAsWarning(Exception ex)
        {
            DaldeVoUtilities.ReportNonCriticalCrashAsWarning(ex);
        }
    }
}
