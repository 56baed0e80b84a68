/*
 * Upgrades the project by one version through a single Synchronization script, run for every
 * product type and followed by one progress report.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_08
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_08.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion report below; every product type gets exactly one step here.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_07To1_101_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_08.projectResourcePathPrefix_ConvertTo1_101_08 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
