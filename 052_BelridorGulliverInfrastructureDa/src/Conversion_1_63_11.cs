/*
 * Moves a project database from 1.63.10 to 1.63.11 by running one embedded script,
 * Synchronization.sql, and then reporting the single step as done.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_11
    {
        /// <summary>
        /// The trailing dot lets a script file name be appended directly to form the full embedded
        /// resource name.
        /// </summary>
        internal const string            projectResourcePathPrefix_ConvertTo1_63_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_11.ProjectUpdateScripts.";        

        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_63_10To1_63_11(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_11.projectResourcePathPrefix_ConvertTo1_63_11 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
