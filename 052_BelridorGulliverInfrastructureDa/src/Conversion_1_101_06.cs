/*
 * Runs one embedded Synchronization script to lift the project schema by one version, then reports
 * that single step as finished.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_06
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_05To1_101_06(IDBConversionInformation sqlConversionInformation)
        {
            // Script first, report second: if the script call throws, no step is counted for this
            // version.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_06.projectResourcePathPrefix_ConvertTo1_101_06 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
