/*
 * Converts a project database from 1.63.22 to 1.63.23 by running the embedded Synchronization.sql
 * and reporting one finished step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_23
    {
        /// <summary>
        /// Resource names are this prefix plus the script file name, so the prefix must keep its
        /// trailing dot.
        /// </summary>
        internal const string            projectResourcePathPrefix_ConvertTo1_63_23 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_23.ProjectUpdateScripts.";
        internal const int               projectStepCount = 1;

        internal static void PerformProjectConversion1_63_22To1_63_23(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_23.projectResourcePathPrefix_ConvertTo1_63_23 + "Synchronization.sql");
            // Called once, matching projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
