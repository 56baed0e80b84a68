/*
 * Converts a project database from 1.64.07 to 1.64.08 with one embedded Synchronization.sql run
 * and one progress report once that script has returned.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.08
    /// Adding EX-SDCS1 button gang ECS properties
    /// </summary>
    internal static class Conversion_1_64_08
    {
        /// <summary>
        /// Concatenated with "Synchronization.sql" in the method to select this version's embedded
        /// script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_08.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_07To1_64_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_08.projectResourcePathPrefix_ConvertTo1_64_08 + "Synchronization.sql");
            // Called once, after the script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
