/*
 * Upgrades a project database from 1.96.00 to 1.96.01 by executing the embedded
 * Synchronization.sql script. It then signals one completed step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_96_01
    {
        #region Constants 

        internal const string projectResourcePathPrefixConvertTo1_96_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_96_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The script executes first, and the progress report follows only after it returns. This
        /// matches the single step declared in projectStepCount.
        /// </summary>
        internal static void PerformProjectConversion1_96_00To1_96_01(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefixConvertTo1_96_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
