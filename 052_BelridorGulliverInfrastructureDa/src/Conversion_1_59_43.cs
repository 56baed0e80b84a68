/*
 * Upgrades a project database from 1_59_42 to 1_59_43. PerformProjectConversion1_59_42To1_59_43
 * runs the embedded resource named by projectResourcePathPrefix_ConvertTo1_59_43 followed by
 * Synchronization.sql, using sqlConversionInformation. It then reports one finished step to
 * DatabaseVersionManager. projectStepCount records the number of completion reports, one here, and
 * must be kept equal to them whenever steps are added or removed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101412
    /// <summary>
    /// Class for database conversion to project version 1_59_43.
    /// </summary>
    internal static class Conversion_1_59_43
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_43 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_43.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_42 to 1_59_43
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_42To1_59_43(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_43}Synchronization.sql");
            // This is the single progress report, matching projectStepCount of 1. It is skipped if
            // the script call throws, because it runs only after that call returns. The resource
            // read is ...UpgradeTo_1_59_43.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect 101412
}
