/*
 * Upgrades a project database from 1.89.08 to 1.89.09 by running the embedded Synchronization.sql
 * script, then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_09
    {
        #region --- Upgrade to 1.89.09 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_09 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_09.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single OnConversionStepCompletedInternal call; change both together if
        /// scripts are added.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_08To1_89_09(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_09}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
