/*
 * Upgrades a project database from 1.89.01 to 1.89.02 by running the embedded Synchronization.sql
 * found under this version's resource prefix. It then reports a single completed step, which
 * matches projectStepCount.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_02
    {
        #region --- Upgrade to 1.89.02 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_02.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_01To1_89_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_02}Synchronization.sql");
            // If the script call throws, this report is never reached and the step is not counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
