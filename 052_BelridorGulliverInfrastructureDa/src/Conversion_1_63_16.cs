/*
 * Upgrades a project database from 1.63.15 to 1.63.16 by executing the embedded
 * Synchronization.sql resource and then reporting the step done.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_16
    {
        internal const string projectResourcePathPrefix_ConvertTo1_63_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_16.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the number of completion reports made by the method below, which is one.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_63_15To1_63_16(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_16.projectResourcePathPrefix_ConvertTo1_63_16 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
