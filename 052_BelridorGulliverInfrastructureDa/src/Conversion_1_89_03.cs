/*
 * Upgrades a project database from 1.89.02 to 1.89.03 by running one embedded Synchronization.sql
 * script, built from the resource prefix plus the file name.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_03
    {
        #region --- Upgrade to 1.89.03 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_03.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_02To1_89_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_03}Synchronization.sql");
            // A single step report per upgrade, so the count of reports equals projectStepCount of
            // 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
