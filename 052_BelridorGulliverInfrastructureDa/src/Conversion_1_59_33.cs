/*
 * Upgrades a project database from 1_59_32 to 1_59_33 by running one embedded script and reporting
 * one step. The resource is named by joining projectResourcePathPrefix_ConvertTo1_59_33 and
 * Synchronization.sql, and it is run through ConversionUtilities with sqlConversionInformation.
 * projectStepCount matches the single OnConversionStepCompletedInternal call, and the two must be
 * kept equal when the steps change.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_33.
    /// </summary>
    internal static class Conversion_1_59_33
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_33 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_33.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_32 to 1_59_33
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_32To1_59_33(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_33}Synchronization.sql");
            // This is the only progress report for this upgrade. It comes after the script, so a
            // failing script leaves the step uncounted. The script read is
            // ...UpgradeTo_1_59_33.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
