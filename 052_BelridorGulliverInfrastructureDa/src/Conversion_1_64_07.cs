/*
 * Upgrades a project from 1.64.06 to 1.64.07 by running one embedded script and reporting one
 * completed conversion step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.07
    /// Adding chronological alert customizations
    /// </summary>
    internal static class Conversion_1_64_07
    {
        internal const string projectResourcePathPrefix_ConvertTo1_64_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_07.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single OnConversionStepCompletedInternal call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_06To1_64_07(IDBConversionInformation sqlConversionInformation)
        {
            // All database changes for this version come from this script; the C# side only
            // supplies its name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_07.projectResourcePathPrefix_ConvertTo1_64_07 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
