/*
 * Upgrades a project database from 1.89.03 to 1.89.04 by running the Synchronization.sql resource
 * under this version's prefix. It then reports one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_04
    {
        #region --- Upgrade to 1.89.04 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_04.ProjectUpdateScripts.";
        /// <summary>
        /// Must equal the number of OnConversionStepCompletedInternal calls below, which is one.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_89_03To1_89_04(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_04}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
