/*
 * Upgrades a project database from 1.54.57 to 1.54.58: one embedded synchronization script runs,
 * then the version manager is told that one step is done.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_58
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_58 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_58.ProjectUpdateScripts.";
        /// <summary>
        /// One stage only, matching the single completion report that follows the script in the
        /// method below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_57To1_54_58(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 588
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_58.projectResourcePathPrefix_ConvertTo1_54_58 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
