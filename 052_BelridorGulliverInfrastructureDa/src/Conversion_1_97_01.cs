/*
 * Upgrades a project database from 1.97.00 to 1.97.01 by executing the embedded
 * Synchronization.sql script. It then signals one finished step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_97_01
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_97_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// There is no product-type check here. The script runs first, and exactly one step is
        /// reported once it returns.
        /// </summary>
        internal static void PerformProjectConversion1_97_0To1_97_01(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
