/*
 * Upgrades a project database from 1.97.04 to 1.97.05 by running one embedded script,
 * Synchronization.sql, through ConversionUtilities. It then reports one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_97_05
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_97_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// There is no edition check. The step is reported only after the script returns without
        /// throwing.
        /// </summary>
        internal static void PerformProjectConversion1_97_04To1_97_05(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
