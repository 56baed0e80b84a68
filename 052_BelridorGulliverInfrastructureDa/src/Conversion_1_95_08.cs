/*
 * Upgrades a project database from 1.95.07 to 1.95.08 by executing the embedded
 * Synchronization.sql script from this version's folder. It then reports a single completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_08
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_95_08 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_08.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method runs for every edition. The step is reported only once the script call has
        /// returned.
        /// </summary>
        internal static void PerformProjectConversion1_95_07To1_95_08(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_08 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion
    }
}
