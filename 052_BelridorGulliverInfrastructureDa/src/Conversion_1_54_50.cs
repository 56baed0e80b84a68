/*
 * Upgrades a project database from 1.54.49 to 1.54.50 in three ordered stages (PreSync.sql,
 * Synchronization.sql and PostSync.sql), each followed by one progress report, giving the three
 * steps declared in projectStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_50
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_50 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_50.ProjectUpdateScripts.";
        internal const int projectStepCount = 3;

        /// <summary>
        /// The scripts run strictly one after another. An exception from any of them stops the
        /// method there, so the later scripts and reports never run.
        /// </summary>
        internal static void PerformProjectConversion1_54_49To1_54_50(IDBConversionInformation sqlConversionInformation)
        {

            // Conversion 556 Pre Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_50.projectResourcePathPrefix_ConvertTo1_54_50 + "PreSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Conversion 556 Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_50.projectResourcePathPrefix_ConvertTo1_54_50 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Conversion 556 Post Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_50.projectResourcePathPrefix_ConvertTo1_54_50 + "PostSync.sql");

            // Third and last report; with the two before it, the count reaches 3.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    };//Project
}
