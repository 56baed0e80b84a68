/*
 * Entry point that makes a fresh ControlIntentReport per call and lets only one thread build a
 * report at a time.
 */
using System.Collections;

namespace Belridor.Gulliver.DomainObjects.Reports;

public class ControlIntentReportManager
{

    private static object lockObject = new();

    // Added for API (get Control Intent Report object)
    public static IList GenerateContentIntentReport()
    {
        ControlIntentReport report = new();
        lock (lockObject)
        {
            return report.GenerateReport();
        }
    }
}
