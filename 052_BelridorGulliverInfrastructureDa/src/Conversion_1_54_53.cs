/*
 * Takes a project database from 1.54.52 to 1.54.53 with a single embedded synchronization script
 * and one step-completed report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_53
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_53 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_53.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        /// <summary>
        /// Calls the script runner before the progress report, so the reported step reflects
        /// finished work. The conversion information is only passed through.
        /// </summary>
        internal static void PerformProjectConversion1_54_52To1_54_53(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 569
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_53.projectResourcePathPrefix_ConvertTo1_54_53 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
