/*
 * Upgrades a project database from 1.89.10 to 1.89.11 by running the embedded MyProjectDetails.sql
 * script, then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_11
    {
        #region --- Upgrade to 1.89.11 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_11 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_11.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_10To1_89_11(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_11}MyProjectDetails.sql");
            // One report for one script, matching projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
