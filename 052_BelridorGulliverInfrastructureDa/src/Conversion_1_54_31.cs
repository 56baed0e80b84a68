/*
 * Moves a project database from 1.54.30 to 1.54.31: one embedded Synchronization.sql script runs
 * against the given conversion information, then a single progress step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_31
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_31 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_31.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_30To1_54_31(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 97
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_31.projectResourcePathPrefix_ConvertTo1_54_31 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
