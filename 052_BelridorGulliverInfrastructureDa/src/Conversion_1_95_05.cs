/*
 * Upgrades a project database from 1.95.04 to 1.95.05 by running the embedded Synchronization.sql
 * script. It then reports one completed step to DatabaseVersionManager, as projectStepCount
 * declares.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_05
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// No product-type check applies here, so every edition runs this script. An exception from
        /// the script stops the method before the step is reported.
        /// </summary>
        internal static void PerformProjectConversion1_95_04To1_95_05(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
