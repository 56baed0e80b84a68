/*
 * Moves a project database from 1.54.51 to 1.54.52: this version's Synchronization.sql resource is
 * executed once, then one progress step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_52
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_52 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_52.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_51To1_54_52(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 567
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_52.projectResourcePathPrefix_ConvertTo1_54_52 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
