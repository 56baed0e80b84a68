/*
 * Upgrades a project database from 1_60_03 to 1_60_04 by running one embedded SQL script and
 * reporting one step. The script name joins projectResourcePathPrefix_ConvertTo1_60_04 with
 * Synchronization.sql and is run through ConversionUtilities with sqlConversionInformation.
 * projectStepCount is 1 because the method makes one OnConversionStepCompletedInternal call, and
 * the constant must be kept equal to those calls.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101710
    /// <summary>
    /// Class for database conversion to project version 1_60_04.
    /// </summary>
    internal static class Conversion_1_60_04
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_04.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_03 to 1_60_04
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_03To1_60_04(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_04}Synchronization.sql");
            // Reports the step only after the script call returns; a failing script ends the
            // method before progress advances. The prefix's trailing dot makes the name
            // ...UpgradeTo_1_60_04.ProjectUpdateScripts.Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect #101710
}
