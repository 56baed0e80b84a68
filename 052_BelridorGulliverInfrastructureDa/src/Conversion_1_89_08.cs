/*
 * Upgrades a project database from 1.89.07 to 1.89.08 by running MyProjectDetails.sql and then
 * Synchronization.sql from this version's resource prefix, with a step report after each.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_08
    {
        #region --- Upgrade to 1.89.08 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_08 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_08.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the two step reports below; progress reaches one of two after the first script.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_89_07To1_89_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_08}MyProjectDetails.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Runs only once MyProjectDetails.sql has returned.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_08}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
