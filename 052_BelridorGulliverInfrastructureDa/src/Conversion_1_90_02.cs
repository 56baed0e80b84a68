/*
 * Upgrades a project database from 1.90.01 to 1.90.02 by running ZonableForController.sql and then
 * SwitchLegOnEmitterController.sql. A step report follows each script.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_90_02
    {
        #region --- Upgrade to 1.90.02 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_90_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_02.ProjectUpdateScripts.";
        /// <summary>
        /// Two, matching the two step reports made by the method.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_90_01To1_90_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_02}ZonableForController.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Runs second; if the first script throws, it is never reached and progress stays at
            // zero of two.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_90_02}SwitchLegOnEmitterController.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
