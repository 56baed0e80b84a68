/*
 * Takes a project from 1.64.09 to 1.64.10 by running one embedded script, then reporting one
 * conversion step as done.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Database 1.64.10
    /// </summary>
    internal static class Conversion_1_64_10
    {
        /// <summary>
        /// The trailing dot separates this version's script folder prefix from the file name
        /// appended below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_64_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_64_10.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_64_09To1_64_10(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_64_10.projectResourcePathPrefix_ConvertTo1_64_10 + "Synchronization.sql");
            // Reached only if the script call returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
