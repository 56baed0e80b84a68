/*
 * Takes a project database from 1.54.59 to 1.54.60 by running the embedded Synchronization.sql for
 * this version and reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_60
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_60 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_60.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_59To1_54_60(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 602
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_60.projectResourcePathPrefix_ConvertTo1_54_60 + "Synchronization.sql");

            // Last call of this conversion. It reports the one step declared by projectStepCount
            // and is skipped if the script call throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
