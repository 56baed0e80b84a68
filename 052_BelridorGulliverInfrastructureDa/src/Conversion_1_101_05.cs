/*
 * Single-step upgrade: runs the Synchronization.sql resource under this version's prefix for every
 * product type, then ticks progress once.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_05
    {
        #region constants

        /// <summary>
        /// Each upgrade has its own prefix, so this "Synchronization.sql" is a different resource
        /// from the same-named script of any other version.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_101_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_04To1_101_05(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_05.projectResourcePathPrefix_ConvertTo1_101_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
