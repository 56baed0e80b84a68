/*
 * Upgrades a project database from 1_59_28 to 1_59_29 by running one embedded SQL script and
 * reporting one step. The script name joins projectResourcePathPrefix_ConvertTo1_59_29 with
 * Synchronization.sql and is run through ConversionUtilities against the source and target held in
 * sqlConversionInformation. projectStepCount records that the method reports once; adding a script
 * with its own report means raising the constant to match.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class for database conversion to project version 1_59_29.
    /// </summary>
    internal static class Conversion_1_59_29
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_29 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_29.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_28 to 1_59_29
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_28To1_59_29(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_29}Synchronization.sql");
            // Reports the single counted step only after the script call has returned. An
            // exception from the script ends the method before this call, so progress is not
            // advanced. The name used above resolves to
            // ...UpgradeTo_1_59_29.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }


    }
}
