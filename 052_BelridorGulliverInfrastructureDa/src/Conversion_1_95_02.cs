/*
 * Upgrades a project database from 1.95.01 to 1.95.02, but only when the configured product type
 * is Designer. In that case it runs the embedded Synchronization.sql script and reports one
 * completed step. For any other product type the method does nothing.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_02
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_02.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_01To1_95_02(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // The edition is read from the GulliverConfiguration singleton at call time. When the
            // product is not Designer, neither the script nor the progress report runs, even
            // though projectStepCount is 1.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_02 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
