/*
 * Upgrades a project database from 1.95.02 to 1.95.03 by running the embedded Synchronization.sql
 * script for this version. It then reports one finished step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_03
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_03.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method runs unconditionally for every product type. It executes the script first and
        /// reports progress only after the script returns.
        /// </summary>
        internal static void PerformProjectConversion1_95_02To1_95_03(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
