/*
 * Upgrades a project database from 1_59_39 to 1_59_40. PerformProjectConversion1_59_39To1_59_40
 * passes sqlConversionInformation and the resource name,
 * projectResourcePathPrefix_ConvertTo1_59_40 plus Synchronization.sql, to
 * ConversionUtilities.ExecuteResourceAsScript. It then reports one completed step to
 * DatabaseVersionManager. projectStepCount holds the number of reports the method makes, one here,
 * so it must be changed in step with any added or removed report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101310
    /// <summary>
    /// Class for database conversion to project version 1_59_40.
    /// </summary>
    internal static class Conversion_1_59_40
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_40 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_40.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_39 to 1_59_40
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_39To1_59_40(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_40}Synchronization.sql");
            // Progress is reported only after the script call returns, so an exception from the
            // script leaves this step unreported. This matches projectStepCount of 1. The name
            // used above is ...UpgradeTo_1_59_40.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
    // END defect #101310
}
