/*
 * Upgrades a project database from 1.97.03 to 1.97.04 by executing the embedded
 * Synchronization.sql script. It then notifies DatabaseVersionManager of one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal class Conversion_1_97_04
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_97_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_97_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method always runs the script and then reports exactly one step, which matches
        /// projectStepCount.
        /// </summary>
        internal static void PerformProjectConversion1_97_03To1_97_04(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_97_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
