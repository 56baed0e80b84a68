/*
 * Moves a project database from 1.56.0 to 1.56.1 by running one embedded SQL script, then
 * reporting one finished step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.PCDesigner.DatabaseAccessServices;

    internal static class Conversion_1_56_01
    {
        #region Protected internal Methods
        
        /// <summary>
        /// Ends with a dot, so appending a file name such as Synchronization.sql yields the full
        /// embedded resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_56_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_01.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single OnConversionStepCompletedInternal call in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Executes the statements to update the database schema to version 1.56.1.
        /// </summary>
        /// <param name="sqlConversionInformation">The database details for accessing the project database.</param>
        internal static void PerformProjectConversion1_56_00To1_56_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_01}Synchronization.sql");
            // Reached only when the script call returns without throwing, so a failed script
            // reports no step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion Protected internal Methods
    }
}
