/*
 * Upgrades a project database from 1_59_25 to 1_59_26 in one counted step.
 * PerformProjectConversion1_59_25To1_59_26 passes sqlConversionInformation to
 * ConversionUtilities.ExecuteResourceAsScript along with an embedded resource name:
 * projectResourcePathPrefix_ConvertTo1_59_26 followed by Synchronization.sql. It then reports the
 * finished step to DatabaseVersionManager. projectStepCount gives the number of completion reports
 * the method makes, so keep that constant equal to the OnConversionStepCompletedInternal calls
 * whenever a step is added or removed.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_26.
    /// </summary>
    internal static class Conversion_1_59_26
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_26.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_25 to 1_59_26
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_25To1_59_26(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_26}Synchronization.sql");
            // This is the single step counted by projectStepCount. It runs only after the script
            // call returns, so a script that throws leaves the step unreported. The prefix already
            // ends in a dot, so the name resolves to
            // ...UpgradeTo_1_59_26.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
