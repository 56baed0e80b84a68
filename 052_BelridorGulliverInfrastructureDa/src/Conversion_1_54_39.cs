/*
 * Brings a project database from 1.54.38 to 1.54.39: the Synchronization.sql resource under this
 * version's ProjectUpdateScripts folder runs once, then one progress step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_39
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_39 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_39.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the single completion report made by the conversion method below, where no script
        /// runs conditionally.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_38To1_54_39(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 515
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_39.projectResourcePathPrefix_ConvertTo1_54_39 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
