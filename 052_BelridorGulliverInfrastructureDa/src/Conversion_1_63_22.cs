/*
 * Upgrades a project from 1.63.21 to 1.63.22 with one embedded script run, then a single call
 * reporting the step complete.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_22
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_22 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_22.ProjectUpdateScripts.";

        /// <summary>
        /// Kept equal to the number of completion reports in the method, which here is one.
        /// </summary>
        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_21To1_63_22(IDBConversionInformation sqlConversionInformation)
        {
            // Runs to completion before progress is reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_22.projectResourcePathPrefix_ConvertTo1_63_22 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
