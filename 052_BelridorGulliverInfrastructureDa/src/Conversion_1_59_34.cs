/*
 * Upgrades a project database from 1_59_33 to 1_59_34. PerformProjectConversion1_59_33To1_59_34
 * executes the embedded script projectResourcePathPrefix_ConvertTo1_59_34 plus
 * Synchronization.sql, using the source and target information in sqlConversionInformation. It
 * then reports one completed step to DatabaseVersionManager. projectStepCount is 1 because there
 * is exactly one such report, and the constant must be raised for every report added after another
 * script.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 100750
    /// <summary>
    /// Class for database conversion to project version 1_59_34.
    /// </summary>
    internal static class Conversion_1_59_34
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_34 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_34.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_33 to 1_59_34
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_33To1_59_34(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_34}Synchronization.sql");
            // Progress advances here only when the script call has returned without throwing;
            // otherwise the method exits before this report. With the prefix ending in a dot, the
            // name above is ...UpgradeTo_1_59_34.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
    // END defect 100750
}
