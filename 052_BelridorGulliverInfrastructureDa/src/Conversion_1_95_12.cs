/*
 * Upgrades a project database from 1.95.11 to 1.95.12 by executing a single embedded script,
 * Synchronization.sql. It then notifies DatabaseVersionManager of one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_12
    {
        #region Constants 

        /// <summary>
        /// This prefix points at the UpgradeTo_1_95_12 script folder. Concatenated with
        /// "Synchronization.sql", it gives the full embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_95_12 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_12.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_11To1_95_12(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_12 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion
    }
}
