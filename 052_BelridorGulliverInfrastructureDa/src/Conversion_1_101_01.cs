/*
 * Applies this upgrade's single embedded script and reports it as a step, but only when the
 * configured product type is Synchronization.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_101_01
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_101_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_101_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_101_00To1_101_01(IDBConversionInformation sqlConversionInformation)
        {
            // For any other product type the method runs no script and reports no completed step,
            // so such projects pass this version with nothing done here and no progress tick.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Synchronization)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_101_01.projectResourcePathPrefix_ConvertTo1_101_01 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
    }
}
