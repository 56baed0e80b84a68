/*
 * Upgrades a project database from 1.54.53 to 1.54.54 by running one embedded synchronization
 * script, then signalling one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_54
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_54 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_54.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single OnConversionStepCompletedInternal call in the method below; this
        /// version has no pre-sync or post-sync stage.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_53To1_54_54(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 571
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_54.projectResourcePathPrefix_ConvertTo1_54_54 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
