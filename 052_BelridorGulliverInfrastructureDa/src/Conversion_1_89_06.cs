/*
 * Upgrades a project database from 1.89.05 to 1.89.06 by running the embedded Synchronization.sql
 * script for this version, then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_06
    {
        #region --- Upgrade to 1.89.06 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_06 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_06.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_05To1_89_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_06}Synchronization.sql");
            // The report comes after the script, so a script that throws leaves this step
            // unreported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
