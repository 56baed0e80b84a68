/*
 * Upgrades a project database from 1.97.01 to 1.97.02, restricted to the Designer edition. It runs
 * the embedded Synchronization.sql script and then reports one completed step. For any other
 * product type, neither the database nor the progress count is touched.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_97_02
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_97_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_02.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_97_01To1_97_02(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // The edition comes from GulliverConfiguration.Instance.ProductType. A non-Designer
            // value skips both the script execution and the step notification.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_02 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
