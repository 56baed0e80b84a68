/*
 * Declared nowhere in the first commit; written from its callers: what 064's AppMonitorAdapter implements,
 * the calls that 020 and 047 make to report an event or a crash without depending on the static
 * DaldeVoUtilities, and the monitor that PDFProvider.OnPdfException reports to.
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
