/*
 * Upgrades a project database from 1_60_05 to 1_60_06. PerformProjectConversion1_60_05To1_60_06
 * runs the embedded script projectResourcePathPrefix_ConvertTo1_60_06 plus Synchronization.sql
 * against the source and target in sqlConversionInformation. It then reports one step to
 * DatabaseVersionManager. projectStepCount holds the number of completion reports, one here, and
 * must be changed together with them if another script and report are added.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101731
    /// <summary>
    /// Class for database conversion to project version 1_60_06.
    /// </summary>
    internal static class Conversion_1_60_06
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_06.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_05 to 1_60_06
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_05To1_60_06(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_06}Synchronization.sql");
            // This is the only progress report. It follows the script call, so a script that
            // throws leaves the step uncounted. The resource name resolves to
            // ...UpgradeTo_1_60_06.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect #101731
}
