/*
 * Upgrades a project database from 1_59_36 to 1_59_37. PerformProjectConversion1_59_36To1_59_37
 * runs the embedded script projectResourcePathPrefix_ConvertTo1_59_37 plus Synchronization.sql
 * against the databases described by sqlConversionInformation. It then reports one step to
 * DatabaseVersionManager. projectStepCount gives the number of completion reports the method
 * makes, one here, and must be updated together with them if another script and report are added.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101177
    /// <summary>
    /// Class for database conversion to project version 1_59_37.
    /// </summary>
    internal static class Conversion_1_59_37
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_37 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_37.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_36 to 1_59_37
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_36To1_59_37(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_37}Synchronization.sql");
            // The step is reported after the script call, so it counts only when the script call
            // returns normally. The prefix's trailing dot makes the name
            // ...UpgradeTo_1_59_37.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
    // END defect 101177
}
