/*
 * Advances the project schema one version by running a single embedded script named
 * Synchronization.sql under this upgrade's own resource prefix, then reports one step.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_04
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_03To1_101_04(IDBConversionInformation sqlConversionInformation)
        {
            // No product-type condition guards this call, so the script runs for every
            // configuration. Progress is reported only after it returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_04.projectResourcePathPrefix_ConvertTo1_101_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
