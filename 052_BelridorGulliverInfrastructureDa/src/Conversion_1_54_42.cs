/*
 * Moves a project database from 1.54.41 to 1.54.42 by running this version's Synchronization.sql
 * resource and then reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_42
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_42 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_42.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_41To1_54_42(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 526
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_42.projectResourcePathPrefix_ConvertTo1_54_42 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
