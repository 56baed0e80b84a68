/*
 * Converts a project database from 1.54.47 to 1.54.48 by executing the embedded synchronization
 * script for this version and reporting one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_48
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_48 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_48.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_47To1_54_48(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 550
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_48.projectResourcePathPrefix_ConvertTo1_54_48 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
