/*
 * Upgrades a project database from 1_59_34 to 1_59_35. The single method runs one embedded script,
 * named by projectResourcePathPrefix_ConvertTo1_59_35 followed by Synchronization.sql, through
 * ConversionUtilities.ExecuteResourceAsScript with sqlConversionInformation. It then signals
 * DatabaseVersionManager that the step is done. projectStepCount records that one report, so keep
 * the constant and the count of completion calls equal whenever this method gains or loses a step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101127
    /// <summary>
    /// Class for database conversion to project version 1_59_35.
    /// </summary>
    internal static class Conversion_1_59_35
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_35 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_35.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_34 to 1_59_35
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_34To1_59_35(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_35}Synchronization.sql");
            // This single report matches projectStepCount of 1 and is reached only after the
            // script call returns. A throwing script therefore leaves the step unreported. The
            // resource name is ...UpgradeTo_1_59_35.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
// END defect 101127
