/*
 * Upgrades a project from 1.63.18 to 1.63.19 in two ordered script runs, Synchronization.sql and
 * then PostSync.sql, each followed by its own progress report.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_19
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_19.ProjectUpdateScripts.";

        /// <summary>
        /// Two, one for each script the method runs.
        /// </summary>
        internal const int               projectStepCount = 2;

        internal static void PerformProjectConversion1_63_18To1_63_19(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_19.projectResourcePathPrefix_ConvertTo1_63_19 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql starts only after Synchronization.sql has returned and its step has
            // been reported; if the first script throws, this one never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_19.projectResourcePathPrefix_ConvertTo1_63_19 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
