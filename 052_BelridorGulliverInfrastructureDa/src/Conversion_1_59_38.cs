/*
 * Upgrades a project database from 1_59_37 to 1_59_38 in a single counted step.
 * ConversionUtilities.ExecuteResourceAsScript runs the embedded resource
 * projectResourcePathPrefix_ConvertTo1_59_38 plus Synchronization.sql with
 * sqlConversionInformation. DatabaseVersionManager is then told the step is complete.
 * projectStepCount equals the one completion call in the method; any added script with its own
 * report needs the constant raised to match.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101181
    /// <summary>
    /// Class for database conversion to project version 1_59_38.
    /// </summary>
    internal static class Conversion_1_59_38
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_38 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_38.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_37 to 1_59_38
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_37To1_59_38(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_38}Synchronization.sql");
            // This is the only progress report here. It sits after the script, so an exception
            // from the script call ends the method before progress moves. The resource read is
            // ...UpgradeTo_1_59_38.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
    // END defect 101181
}
