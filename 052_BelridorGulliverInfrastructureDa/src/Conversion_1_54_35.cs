/*
 * Converts a project database from 1.54.34 to 1.54.35 by executing the embedded
 * Synchronization.sql resource once and then signalling one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_35
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_35 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_35.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_34To1_54_35(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 490
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_35.projectResourcePathPrefix_ConvertTo1_54_35 + "Synchronization.sql");

            // Reached only after the script call returns, so the one counted step is reported once
            // the script has run.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
