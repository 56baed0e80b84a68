/*
 * Upgrades a project database from 1.54.37 to 1.54.38 by running one embedded synchronization
 * script and reporting a single completed step afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_38
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_38 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_38.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_37To1_54_38(IDBConversionInformation sqlConversionInformation)
        {
            //Endpoint Name Length increased to 128
            //#conv id = 507
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_38.projectResourcePathPrefix_ConvertTo1_54_38 + "Synchronization.sql");
            // Follows the script directly, so the single step declared by projectStepCount is
            // reported only once the script call has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
