/*
 * Upgrades a project database from 1_60_02 to 1_60_03. The single method executes the embedded
 * script named by projectResourcePathPrefix_ConvertTo1_60_03 and Synchronization.sql, using the
 * databases described by sqlConversionInformation. It then reports one finished step to
 * DatabaseVersionManager. projectStepCount records that single report, so raise it for each
 * further report added after another script.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101695
    /// <summary>
    /// Class for database conversion to project version 1_60_03.
    /// </summary>
    internal static class Conversion_1_60_03
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_03.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_02 to 1_60_03
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_02To1_60_03(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_03}Synchronization.sql");
            // This single report matches projectStepCount of 1 and runs only after the script call
            // completes. An exception from the script leaves it unreported. The resource is
            // ...UpgradeTo_1_60_03.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect #101695
}
