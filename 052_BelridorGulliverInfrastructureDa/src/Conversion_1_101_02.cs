/*
 * Upgrades a project by one version by running one embedded Synchronization script and reporting a
 * single completed step, with no product-type check of any kind.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_02
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_02.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_01To1_101_02(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the prefix plus "Synchronization.sql", and the completion
            // report is reached only after that script call has returned.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_02.projectResourcePathPrefix_ConvertTo1_101_02 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
