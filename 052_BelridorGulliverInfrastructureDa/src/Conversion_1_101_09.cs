/*
 * Runs this version's Synchronization.sql resource against the project database and counts it as
 * the one step of the upgrade.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_09
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_09.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_08To1_101_09(IDBConversionInformation sqlConversionInformation)
        {
            // The full resource name is this file's prefix with "Synchronization.sql" appended,
            // and the report waits for the script call to return.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_09.projectResourcePathPrefix_ConvertTo1_101_09 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
