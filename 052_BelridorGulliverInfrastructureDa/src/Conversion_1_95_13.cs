/*
 * Upgrades a project database from 1.95.12 to 1.95.13 by running this version's embedded
 * Synchronization.sql script. It then reports a single completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_13
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_13 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_13.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// There is no edition check, so every product runs the script. If the script throws, the
        /// method exits before progress is reported.
        /// </summary>
        internal static void PerformProjectConversion1_95_12To1_95_13(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_13 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
