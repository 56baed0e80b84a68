/*
 * Upgrades a project database from 1.95.00 to 1.95.01 by running a single embedded
 * Synchronization.sql script. It then notifies DatabaseVersionManager that one step has completed.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_01
    {
        #region Constants 

        internal const string projectResourcePathPrefixConvertTo1_95_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The script must finish before the progress call, so the reported step always corresponds
        /// to a script that returned without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_95_00To1_95_01(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefixConvertTo1_95_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
