/*
 * Upgrades a project database from 1_59_27 to 1_59_28. The single method hands
 * sqlConversionInformation and the embedded resource name,
 * projectResourcePathPrefix_ConvertTo1_59_28 followed by Synchronization.sql, to
 * ConversionUtilities.ExecuteResourceAsScript. It then signals one completed step to
 * DatabaseVersionManager. projectStepCount states that one report, so the constant and the number
 * of completion calls in the method must stay in step with each other.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_28.
    /// </summary>
    internal static class Conversion_1_59_28
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_28 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_28.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_27 to 1_59_28
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_27To1_59_28(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_28}Synchronization.sql");
            // This is the only progress report for this upgrade, matching projectStepCount of 1.
            // If ExecuteResourceAsScript throws, this line is skipped and no step is reported. The
            // resource name here is ...UpgradeTo_1_59_28.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }


    }
}
