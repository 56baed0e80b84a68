/*
 * Upgrades a project database from 1_59_26 to 1_59_27. PerformProjectConversion1_59_26To1_59_27
 * runs one embedded script, built from projectResourcePathPrefix_ConvertTo1_59_27 plus
 * Synchronization.sql, against the databases described by sqlConversionInformation. It then tells
 * DatabaseVersionManager that a step is done. projectStepCount is 1 because the method reports
 * exactly once, and it has to change whenever a further script and report are added here.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_27.
    /// </summary>
    internal static class Conversion_1_59_27
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_27.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_26 to 1_59_27
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_26To1_59_27(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_27}Synchronization.sql");
            // The report comes after the script call, so progress moves only when the script call
            // returns without throwing. For example, the resource read here is
            // ...UpgradeTo_1_59_27.ProjectUpdateScripts.Synchronization.sql, since the prefix ends
            // with the separating dot.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }


    }
}
