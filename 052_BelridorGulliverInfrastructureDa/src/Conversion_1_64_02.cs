/*
 * Upgrades a project from 1.64.01 to 1.64.02 by executing the embedded Synchronization.sql, after
 * which one conversion step is reported as complete.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.02
    /// Adding a version acknowledgement key to the database version table when upgrading TO 1.64.02
    /// </summary>
    internal static class Conversion_1_64_02
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_02.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the one completion call.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_01To1_64_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_02.projectResourcePathPrefix_ConvertTo1_64_02 + "Synchronization.sql");
            // Runs only after the script returns; an exception from the script leaves the step
            // unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
