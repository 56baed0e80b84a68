/*
 * Upgrades a project database from 1.96.01 to 1.96.02 by running one embedded script,
 * Synchronization.sql, through ConversionUtilities. It then reports one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_96_02
    {
        #region Constants 

        internal const string projectResourcePathPrefixConvertTo1_96_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_96_02.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method runs for all product types. The step is reported only after the script call
        /// completes without an exception.
        /// </summary>
        internal static void PerformProjectConversion1_96_01To1_96_02(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefixConvertTo1_96_02 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
