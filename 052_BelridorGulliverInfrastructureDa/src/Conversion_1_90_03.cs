/*
 * Upgrades a project database from 1.90.02 to 1.90.03 by running eight embedded scripts in a fixed
 * order. They cover Facade, the three NaturalLightOptimizer scripts, ShadeSwitchLeg, SwitchLeg,
 * ProgrammingModel and finally Synchronization. A step report follows each.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_90_03
    {
        #region --- Upgrade to 1.90.03 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_90_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_03.ProjectUpdateScripts.";
        /// <summary>
        /// Eight, one per script and report below. It must change together with the script list, or
        /// reported progress will not match the total.
        /// </summary>
        internal const int projectStepCount = 8;

        internal static void PerformProjectConversion1_90_02To1_90_03(IDBConversionInformation sqlConversionInformation)
        {
            // Each script is reported as soon as it returns, so after Facade and the first two
            // NaturalLightOptimizer scripts, three of eight steps are done.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}Facade.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}NaturalLightOptimizer.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}NaturalLightOptimizerStage.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}NaturalLightOptimizerFadeFighterProgramming.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ShadeSwitchLeg.sql runs before SwitchLeg.sql. If it throws, SwitchLeg and the
            // scripts after it are skipped and progress stays at four of eight.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}ShadeSwitchLeg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}SwitchLeg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}ProgrammingModel.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Synchronization runs last, after all seven scripts above have returned; its report
            // brings progress to eight of eight.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_03}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
