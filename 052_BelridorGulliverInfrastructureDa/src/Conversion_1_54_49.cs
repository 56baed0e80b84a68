/*
 * Brings a project database from 1.54.48 to 1.54.49 through a single embedded synchronization
 * script, then one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_49
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_49 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_49.ProjectUpdateScripts.";
        /// <summary>
        /// One step, matching the single completion report made after the script in the method
        /// below. If the script throws, that report is skipped.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_48To1_54_49(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 552
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_49.projectResourcePathPrefix_ConvertTo1_54_49 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
