/*
 * Upgrades a project database from 1.95.06 to 1.95.07 for the Designer edition only. It runs the
 * embedded Synchronization.sql script and then reports one finished step. For other product types
 * the method returns without touching the database or reporting progress.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_07
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_07 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_07.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_06To1_95_07(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // The product type comes from the GulliverConfiguration singleton. Any value other
            // than Designer skips both the script and the progress call.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_07 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
