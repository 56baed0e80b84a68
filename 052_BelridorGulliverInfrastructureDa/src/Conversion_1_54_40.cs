/*
 * Upgrades a project database from 1.54.39 to 1.54.40 in one stage: it executes the embedded
 * synchronization script, then reports that stage complete.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_40
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_40 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_40.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        /// <summary>
        /// The conversion information is only passed on to the script runner, and the resource name
        /// is built from this class's own prefix constant.
        /// </summary>
        internal static void PerformProjectConversion1_54_39To1_54_40(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 518
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_40.projectResourcePathPrefix_ConvertTo1_54_40 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
