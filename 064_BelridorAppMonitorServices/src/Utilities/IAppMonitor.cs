/*
 * What AppMonitorAdapter implements: the calls that 020 and 047 make to report an event or a crash
 * without depending on the static DaldeVoUtilities. It stands in the namespace its callers import.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IAppMonitor
    {
        void LogAppCenterEvent(string eventName);

        void ReportCrash(Exception ex, IDictionary<string, string> properties);

        void ReportNonCriticalCrashAsWarning(Exception ex);
    }
}
