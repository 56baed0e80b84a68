/*
 * Upgrades a project database from 1.94.05 to 1.94.06 by running the embedded Synchronization.sql
 * resource from this version's script folder. It then reports one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_94_06
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_94_06 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_06.ProjectUpdateScripts.";

        /// <summary>
        /// The declared number of progress steps for this conversion. The method below reports
        /// exactly one step, after its only script.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_94_05To1_94_06(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_06 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
