/*
 * Upgrades a project database from 1.95.08 to 1.95.09, limited to the Designer edition. It runs
 * the embedded Synchronization.sql script and then signals one completed step to
 * DatabaseVersionManager. Other product types leave the database and the progress count unchanged.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_09
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_09 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_09.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_08To1_95_09(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // The edition is decided at call time from GulliverConfiguration.Instance.ProductType.
            // Non-Designer products run no script here and report no step.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_09 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
