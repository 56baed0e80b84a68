/*
 * Takes a project database from 1.54.36 to 1.54.37: a single embedded synchronization script runs,
 * followed by one step-completed report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_37
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_37 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_37.ProjectUpdateScripts.";
        /// <summary>
        /// One step, matching the one OnConversionStepCompletedInternal call in the method below,
        /// which has no other stages and no conditional branch.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_36To1_54_37(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 504
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_37.projectResourcePathPrefix_ConvertTo1_54_37 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    };//Project
}
