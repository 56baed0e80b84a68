/*
 * Upgrades a project database from 1_60_06 to 1_60_07. ConversionUtilities.ExecuteResourceAsScript
 * runs the embedded resource projectResourcePathPrefix_ConvertTo1_60_07 plus Synchronization.sql
 * with sqlConversionInformation. DatabaseVersionManager is then told that the single step is
 * complete. projectStepCount equals the one completion call in the method, and it needs raising
 * for every further report added here.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101740
    /// <summary>
    /// Class for database conversion to project version 1_60_07.
    /// </summary>
    internal static class Conversion_1_60_07
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_07.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_06 to 1_60_07
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_06To1_60_07(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_07}Synchronization.sql");
            // Reports the single counted step once the script call has returned; an exception from
            // the script skips it. Because the prefix ends in a dot, the name is
            // ...UpgradeTo_1_60_07.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect #101740
}
