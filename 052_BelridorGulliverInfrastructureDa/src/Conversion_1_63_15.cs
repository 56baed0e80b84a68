/*
 * Runs the 1.63.14 to 1.63.15 project upgrade: one embedded Synchronization.sql script, then one
 * completion report.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_15
    {
        /// <summary>
        /// Ends in a dot so the script file name can be appended to make the embedded resource
        /// name.
        /// </summary>
        internal const string            projectResourcePathPrefix_ConvertTo1_63_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_15.ProjectUpdateScripts.";

        internal const int               projectStepCount = 1;

        internal static void PerformProjectConversion1_63_14To1_63_15(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_15.projectResourcePathPrefix_ConvertTo1_63_15 + "Synchronization.sql");
            // Reached only if the script call returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
