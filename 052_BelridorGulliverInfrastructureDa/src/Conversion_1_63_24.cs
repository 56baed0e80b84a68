/*
 * Executes an embedded Synchronization.sql for the 1.63.23 to 1.63.24 project step and reports one
 * completed step, in the same form as the neighbouring conversions.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Empty database update. This is required for upgrading database from 1.63.22 to 1.64.00
    /// </summary>
    internal static class Conversion_1_63_24
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_24 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_24.ProjectUpdateScripts.";

        /// <summary>
        /// One step, for the single script run and completion report below.
        /// </summary>
        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_23To1_63_24(IDBConversionInformation sqlConversionInformation)
        {
            // The name resolves under the UpgradeTo_1_63_24 folder prefix defined above.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_24.projectResourcePathPrefix_ConvertTo1_63_24 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
