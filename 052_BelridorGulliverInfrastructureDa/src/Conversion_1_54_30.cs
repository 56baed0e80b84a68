/*
 * Upgrades a project database from 1.54.29 to 1.54.30 by running one embedded synchronization
 * script, then reporting one completed step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_30
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_30 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_30.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the number of completion reports the method below makes: one, after its only
        /// script.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_29To1_54_30(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 96
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_30.projectResourcePathPrefix_ConvertTo1_54_30 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
