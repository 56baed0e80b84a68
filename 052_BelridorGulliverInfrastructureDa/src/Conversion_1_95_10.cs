/*
 * Upgrades a project database from 1.95.09 to 1.95.10, and only when running as the Designer
 * edition. In that case it executes the embedded Synchronization.sql script and reports one
 * finished step. Otherwise the method does nothing.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_10
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_10 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_10.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_09To1_95_10(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // Both the script and the progress report sit inside this check. For a non-Designer
            // product the declared projectStepCount of 1 is therefore never reported by this
            // method.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_10 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
