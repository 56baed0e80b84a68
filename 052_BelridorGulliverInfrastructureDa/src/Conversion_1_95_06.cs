/*
 * Upgrades a project database from 1.95.05 to 1.95.06 by executing this version's embedded
 * Synchronization.sql script. It then notifies DatabaseVersionManager that one step is done.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_06
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_06 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The script call and the progress report always run in that order. The step is reported
        /// only after the script returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_95_05To1_95_06(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_06 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
