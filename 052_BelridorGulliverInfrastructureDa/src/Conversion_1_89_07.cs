/*
 * Upgrades a project database from 1.89.06 to 1.89.07 in two steps, each followed by a progress
 * report: ConvertHercules.sql, then DeleteHercules.sql.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_07
    {
        #region --- Upgrade to 1.89.07 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_07 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_07.ProjectUpdateScripts.";
        /// <summary>
        /// Two, matching the two step reports made by the method.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_89_06To1_89_07(IDBConversionInformation sqlConversionInformation)
        {
            // The convert script runs first. If it throws, the delete script is never reached and
            // no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_07}ConvertHercules.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_07}DeleteHercules.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
