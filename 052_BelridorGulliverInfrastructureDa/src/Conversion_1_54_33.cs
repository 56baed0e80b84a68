/*
 * Upgrades a project database from 1.54.32 to 1.54.33 in three ordered scripts (pre-sync,
 * synchronization and post-sync), reporting one progress step after each so that the three reports
 * match projectStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_33
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_33 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_33.ProjectUpdateScripts.";
        /// <summary>
        /// Three reports: one after each of the three scripts in the method below.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Each script finishes before its completion report. If one throws, neither its report nor
        /// any later script is reached, so progress stops at the last finished stage.
        /// </summary>
        internal static void PerformProjectConversion1_54_32To1_54_33(IDBConversionInformation sqlConversionInformation)
        {

            // Conversion 164 Pre Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_33.projectResourcePathPrefix_ConvertTo1_54_33 + "PreSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Conversion 164 Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_33.projectResourcePathPrefix_ConvertTo1_54_33 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Conversion 164 Post Sync scripts
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_33.projectResourcePathPrefix_ConvertTo1_54_33 + "PostSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    };//Project
}
