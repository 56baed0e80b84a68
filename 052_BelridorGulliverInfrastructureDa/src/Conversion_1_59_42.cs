/*
 * Upgrades a project database from 1_59_41 to 1_59_42. The single method executes the embedded
 * script projectResourcePathPrefix_ConvertTo1_59_42 plus Synchronization.sql against the databases
 * in sqlConversionInformation. It then signals DatabaseVersionManager that one step is done.
 * projectStepCount is 1 because the method makes exactly one completion report, and the constant
 * must be raised for each report added alongside a further script.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101410
    /// <summary>
    /// Class for database conversion to project version 1_59_42.
    /// </summary>
    internal static class Conversion_1_59_42
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_42 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_42.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_41 to 1_59_42
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_41To1_59_42(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_42}Synchronization.sql");
            // The report follows the script call, so progress advances only when the script call
            // has completed; a throwing script ends the method first. The prefix's trailing dot
            // gives the name ...UpgradeTo_1_59_42.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect 101410
}
