/*
 * Brings a project database from 1.54.56 to 1.54.57 by executing a single embedded synchronization
 * script and reporting one step afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_57
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_57 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_57.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_56To1_54_57(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 584
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_57.projectResourcePathPrefix_ConvertTo1_54_57 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
