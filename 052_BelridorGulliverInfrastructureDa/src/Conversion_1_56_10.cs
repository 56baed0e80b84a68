/*
 * Moves a project database from 1.56.9 to 1.56.10 by running three embedded SQL scripts
 * unconditionally, reporting a finished step to DatabaseVersionManager after each one.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.PCDesigner.DatabaseAccessServices;

    internal static class Conversion_1_56_10
    {
        #region Protected internal Methods
        
        /// <summary>
        /// Ends with a dot, so appending PreSync.sql, Synchronization.sql or PostSync.sql yields
        /// the full embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_10.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the three OnConversionStepCompletedInternal calls below, all of which always run
        /// unless a script throws.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Executes the statements to update the database schema to version 1.56.10.
        /// </summary>
        /// <param name="sqlConversionInformation">The database details for accessing the project database.</param>
        internal static void PerformProjectConversion1_56_09To1_56_10(IDBConversionInformation sqlConversionInformation)
        {
            // The scripts run strictly in the order PreSync, Synchronization, PostSync; an
            // exception stops the sequence with only the earlier steps reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_10}PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_10}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_10}PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion Protected internal Methods
    }
}
