/*
 * Upgrades a project database from 1_59_31 to 1_59_32. The method runs one embedded script,
 * projectResourcePathPrefix_ConvertTo1_59_32 followed by Synchronization.sql, against the
 * databases in sqlConversionInformation. It then reports the step to DatabaseVersionManager.
 * projectStepCount holds the number of those reports, here one, so add to it for each extra report
 * added to the method.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_32.
    /// </summary>
    internal static class Conversion_1_59_32
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_32 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_32.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_31 to 1_59_32
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_31To1_59_32(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_32}Synchronization.sql");
            // Reports the single step after the script call returns; an exception thrown from the
            // script call skips this report. The resource name resolves to
            // ...UpgradeTo_1_59_32.ProjectUpdateScripts.Synchronization.sql because the prefix
            // ends with a dot.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
}
