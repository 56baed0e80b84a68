/*
 * Takes a project database from 1.63.20 to 1.63.21: one embedded script is executed and one
 * completed step is reported.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_21
    {
        /// <summary>
        /// Combined with "Synchronization.sql" to name the embedded script; the trailing dot
        /// separates the resource folder path from the file name.
        /// </summary>
        internal const string            projectResourcePathPrefix_ConvertTo1_63_21 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_21.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_20To1_63_21(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_21.projectResourcePathPrefix_ConvertTo1_63_21 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
