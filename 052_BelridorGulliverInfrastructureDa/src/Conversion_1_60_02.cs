/*
 * Upgrades a project database from 1_60_01 to 1_60_02 in a single counted step. The method hands
 * sqlConversionInformation and the resource name, projectResourcePathPrefix_ConvertTo1_60_02 plus
 * Synchronization.sql, to ConversionUtilities.ExecuteResourceAsScript. It then tells
 * DatabaseVersionManager the step is done. projectStepCount equals the one completion call, and
 * the two must be kept equal when the method changes.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101620
    /// <summary>
    /// Class for database conversion to project version 1_60_02.
    /// </summary>
    internal static class Conversion_1_60_02
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_02.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_01 to 1_60_02
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_01To1_60_02(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_02}Synchronization.sql");
            // The report comes after the script, so progress moves only when the script call
            // returns normally. This matches projectStepCount of 1. The name used is
            // ...UpgradeTo_1_60_02.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
