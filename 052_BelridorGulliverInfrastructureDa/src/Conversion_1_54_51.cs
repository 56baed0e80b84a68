/*
 * Upgrades a project database from 1.54.50 to 1.54.51 by running one embedded synchronization
 * script and then reporting a single completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_51
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_51 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_51.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_50To1_54_51(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 563
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_51.projectResourcePathPrefix_ConvertTo1_54_51 + "Synchronization.sql");

            // Reports the one step counted by projectStepCount; this call is skipped if the script
            // call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
