/*
 * Runs the embedded Synchronization.sql for the 1.63.24 to 1.63.25 project upgrade, then reports
 * one completed conversion step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Empty database update
    /// </summary>
    internal static class Conversion_1_63_25
    {
        /// <summary>
        /// Ends with a dot so that appending "Synchronization.sql" yields the full embedded
        /// resource name.
        /// </summary>
        internal const string            projectResourcePathPrefix_ConvertTo1_63_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_25.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_24To1_63_25(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_25.projectResourcePathPrefix_ConvertTo1_63_25 + "Synchronization.sql");
            // Reported only after the script call returns without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
