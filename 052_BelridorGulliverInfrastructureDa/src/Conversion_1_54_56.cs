/*
 * Converts a project database from 1.54.55 to 1.54.56 through this version's embedded
 * Synchronization.sql, followed by one completed-step report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_56
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_56 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_56.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_55To1_54_56(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 580
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_56.projectResourcePathPrefix_ConvertTo1_54_56 + "Synchronization.sql");

            // Reached only when the script call returns normally, so exactly one step is reported
            // for each successful run.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
