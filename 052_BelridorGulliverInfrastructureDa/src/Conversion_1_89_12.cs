/*
 * Upgrades a project database from 1.89.11 to 1.89.12 by executing the embedded
 * Synchronization.sql script, then signalling one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_12
    {
        #region --- Upgrade to 1.89.12 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_12 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_12.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_11To1_89_12(IDBConversionInformation sqlConversionInformation)
        {
            // If this call throws, the step report below is never made.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_12}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
