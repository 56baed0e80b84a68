/*
 * Upgrades a project database from 1.95.10 to 1.95.11 by running the embedded Synchronization.sql
 * resource for this version. It then reports one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_11
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_11 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_11.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method runs unconditionally for all editions. The script executes first, and
        /// progress is reported only after the script returns.
        /// </summary>
        internal static void PerformProjectConversion1_95_10To1_95_11(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_11 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
