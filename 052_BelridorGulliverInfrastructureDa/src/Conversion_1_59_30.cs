/*
 * Upgrades a project database from 1_59_29 to 1_59_30. PerformProjectConversion1_59_29To1_59_30
 * first runs the embedded script named by projectResourcePathPrefix_ConvertTo1_59_30 plus
 * Synchronization.sql, using sqlConversionInformation. It then reports one finished step to
 * DatabaseVersionManager. projectStepCount is 1 to match that single report, and the two must be
 * kept equal if steps change.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_30.
    /// </summary>
    internal static class Conversion_1_59_30
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_30 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_30.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_29 to 1_59_30
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_29To1_59_30(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_30}Synchronization.sql");
            // The step is reported only once the script call completes; a throwing script leaves
            // it unreported. The prefix ends in a dot, so the interpolated name is
            // ...UpgradeTo_1_59_30.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }


    }
}
