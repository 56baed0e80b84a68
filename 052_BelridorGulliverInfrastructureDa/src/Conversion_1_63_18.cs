/*
 * Moves a project from 1.63.17 to 1.63.18 with a single embedded script, Synchronization.sql, and
 * then reports one finished step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_18
    {
        /// <summary>
        /// The script file name is appended straight after the trailing dot to give the full
        /// resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_63_18 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_18.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_63_17To1_63_18(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_18.projectResourcePathPrefix_ConvertTo1_63_18 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
