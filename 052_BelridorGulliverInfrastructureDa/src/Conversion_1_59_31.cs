/*
 * Upgrades a project database from 1_59_30 to 1_59_31 in a single step.
 * ConversionUtilities.ExecuteResourceAsScript receives sqlConversionInformation and the resource
 * name projectResourcePathPrefix_ConvertTo1_59_31 plus Synchronization.sql. After it returns,
 * DatabaseVersionManager is told the step is complete. projectStepCount equals the number of
 * completion calls in the method, which is one here, and must follow any change to them.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_31.
    /// </summary>
    internal static class Conversion_1_59_31
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_31 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_31.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_30 to 1_59_31
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_30To1_59_31(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_31}Synchronization.sql");
            // This is the one progress report counted by projectStepCount. It is placed after the
            // script so it only fires when the script call succeeds. The resource it follows is
            // ...UpgradeTo_1_59_31.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }


    }
}
