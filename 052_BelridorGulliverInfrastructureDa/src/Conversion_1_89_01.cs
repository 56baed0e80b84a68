/*
 * Upgrades a project database from 1.89.00 to 1.89.01 by running the embedded Synchronization.sql
 * script under the resource prefix. It then reports one completed step, matching projectStepCount.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_01
    {
        #region --- Upgrade to 1.89.01 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_01.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_00To1_89_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_01}Synchronization.sql");
            // One report per script keeps the reported steps equal to projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
