/*
 * Performs the 1.64.03 to 1.64.04 project upgrade as a single embedded script,
 * Synchronization.sql, followed by one progress report.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.04
    /// Adding groups membership tables to be filled on every load/save/new.
    /// </summary>
    internal static class Conversion_1_64_04
    {
        /// <summary>
        /// Prefix for this version's embedded scripts; the trailing dot joins it to the file name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_03To1_64_04(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_04.projectResourcePathPrefix_ConvertTo1_64_04 + "Synchronization.sql");
            // Matches the projectStepCount of one.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
