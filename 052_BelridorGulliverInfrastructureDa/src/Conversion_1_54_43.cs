/*
 * Upgrades a project database from 1.54.42 to 1.54.43 by executing a single embedded
 * synchronization script and reporting one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_43
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_43 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_43.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_42To1_54_43(IDBConversionInformation sqlConversionInformation)
        {
            //Schema Reference Conversion Scripts
            //#conv id = 527

			// Conversion 527
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_43.projectResourcePathPrefix_ConvertTo1_54_43 + "Synchronization.sql");

            // Sits after the script so that the one step counted by projectStepCount is reported
            // only when the script call has completed without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
