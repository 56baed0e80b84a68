/*
 * Upgrades a project database from 1_59_43 to 1_59_44. ConversionUtilities.ExecuteResourceAsScript
 * receives sqlConversionInformation and the resource name
 * projectResourcePathPrefix_ConvertTo1_59_44 plus Synchronization.sql. After it returns,
 * DatabaseVersionManager is told that the one step is complete. projectStepCount equals the number
 * of completion calls in the method, so any added script that reports progress needs the constant
 * raised by one.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101433
    /// <summary>
    /// Class for database conversion to project version 1_59_44.
    /// </summary>
    internal static class Conversion_1_59_44
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_44 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_44.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_43 to 1_59_44
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_43To1_59_44(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_44}Synchronization.sql");
            // Reports the step only after the script has run; an exception from the script call
            // leaves progress where it was. Since the prefix ends in a dot, the interpolated name
            // is ...UpgradeTo_1_59_44.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect 101433
}
