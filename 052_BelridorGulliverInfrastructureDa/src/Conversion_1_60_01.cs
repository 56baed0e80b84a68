/*
 * Upgrades a project database from 1_60_00 to 1_60_01. PerformProjectConversion1_60_00To1_60_01
 * runs one embedded script, projectResourcePathPrefix_ConvertTo1_60_01 followed by
 * Synchronization.sql, against the source and target in sqlConversionInformation. It then reports
 * one completed step to DatabaseVersionManager. projectStepCount is 1 to match that single report,
 * and it must change along with the number of reports.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_60_01.
    /// </summary>
    internal static class Conversion_1_60_01
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_01.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_00 to 1_60_01
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_00To1_60_01(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_01}Synchronization.sql");
            // This is the only progress report, reached once the script call returns; a throwing
            // script skips it. The prefix ends in a dot, so the resource is
            // ...UpgradeTo_1_60_01.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
