/*
 * Converts a project database from 1.54.40 to 1.54.41 through one embedded synchronization script
 * and one progress report after it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_41
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_41 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_41.ProjectUpdateScripts.";
        /// <summary>
        /// One counted step, reported by the single OnConversionStepCompletedInternal call after
        /// the script.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_40To1_54_41(IDBConversionInformation sqlConversionInformation)
        {
            //#conv id = 520

			// Conversion 520
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_41.projectResourcePathPrefix_ConvertTo1_54_41 + "Synchronization.sql");

            // If the script call throws, this report is skipped.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
