/*
 * Upgrades a project database from 1_59_38 to 1_59_39. The method runs one embedded script, named
 * by projectResourcePathPrefix_ConvertTo1_59_39 followed by Synchronization.sql, against the
 * source and target in sqlConversionInformation. It then reports the finished step to
 * DatabaseVersionManager. projectStepCount is 1 to match that single report, and it must follow
 * any change in the number of reports.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

// BEGIN defect #101223
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_39.
    /// </summary>
    internal static class Conversion_1_59_39
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_39 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_39.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_38 to 1_59_39
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_38To1_59_39(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_39}Synchronization.sql");
            // Reports the single counted step once the script call has returned; a failing script
            // skips it. Because the prefix ends in a dot, the name resolves to
            // ...UpgradeTo_1_59_39.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
