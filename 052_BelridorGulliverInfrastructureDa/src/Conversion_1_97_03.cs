/*
 * Upgrades a project database from 1.97.02 to 1.97.03 by running this version's embedded
 * Synchronization.sql script. It then reports a single completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_97_03
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_97_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_03.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method runs for all editions. The script executes before progress is reported, and
        /// an exception from the script stops the method before the report.
        /// </summary>
        internal static void PerformProjectConversion1_97_02To1_97_03(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
