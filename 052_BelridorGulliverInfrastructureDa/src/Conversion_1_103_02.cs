/*
 * Runs this version's Synchronization script only for Synchronization products, yet reports one
 * completed step for every product type.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_103_02
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_103_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_02.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_103_01To1_103_02(IDBConversionInformation sqlConversionInformation)
        {
            // Only the script is inside the check. The report below sits outside it, so every
            // configuration gets exactly one step, matching projectStepCount of 1, even when no
            // script runs.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Synchronization)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_103_02.projectResourcePathPrefix_ConvertTo1_103_02 + "Synchronization.sql");
            }

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
