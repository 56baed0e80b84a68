/*
 * Upgrades a project database from 1.54.44 to 1.54.45: one embedded synchronization script runs,
 * then one completed step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_45
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_45 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_45.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        /// <summary>
        /// Its two calls run in a fixed order, the script first and the progress report second;
        /// reversed, the step would be reported before its work had run.
        /// </summary>
        internal static void PerformProjectConversion1_54_44To1_54_45(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 538
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_45.projectResourcePathPrefix_ConvertTo1_54_45 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
