/*
 * Upgrades a project database from 1.89.04 to 1.89.05 by executing the embedded
 * Synchronization.sql script. It then signals one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_05
    {
        #region --- Upgrade to 1.89.05 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_05.ProjectUpdateScripts.";
        /// <summary>
        /// Kept equal to the single step report the method makes; a mismatch would make reported
        /// progress disagree with this count.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_04To1_89_05(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_05}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
