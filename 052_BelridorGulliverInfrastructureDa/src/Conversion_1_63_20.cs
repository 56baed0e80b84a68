/*
 * Performs the 1.63.19 to 1.63.20 project database upgrade by executing the embedded
 * Synchronization.sql script and then signalling one completed conversion step.
 */

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_63_20
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_20 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_20.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call made by the method below.
        /// </summary>
        internal const int projectStepCount = 1;
        
        internal static void PerformProjectConversion1_63_19To1_63_20(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_20.projectResourcePathPrefix_ConvertTo1_63_20 + "Synchronization.sql");
            // Not reached if the script call throws, because nothing here catches exceptions.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
