/*
 * Upgrades a project database from 1_59_40 to 1_59_41 by running one embedded script and reporting
 * one step. The script name joins projectResourcePathPrefix_ConvertTo1_59_41 with
 * Synchronization.sql and is executed through ConversionUtilities using sqlConversionInformation.
 * projectStepCount states the single completion report, so keep the two equal if the method gains
 * more scripts.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101377
    /// <summary>
    /// Class for database conversion to project version 1_59_41.
    /// </summary>
    internal static class Conversion_1_59_41
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_41 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_41.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_40 to 1_59_41
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_40To1_59_41(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_41}Synchronization.sql");
            // This is the one report counted by projectStepCount, reached only when the script
            // call returns without throwing. With the prefix ending in a dot, the resource is
            // ...UpgradeTo_1_59_41.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
    // END defect 101377
}
