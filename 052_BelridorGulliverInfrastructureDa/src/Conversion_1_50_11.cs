/*
 * Upgrades a SQL Server project from 1.50.10 to 1.50.11 with one script and then reports that step
 * as done. The script's resource name is the prefix constant with a file name appended. The class
 * keeps no state and the method checks no version, so choosing to apply it only to a 1.50.10
 * project is the caller's job.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.10 to 1.50.11
    /// </summary>
    internal static class Conversion_1_50_11
    {
        #region CONSTANTS_V1_50_11

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.10 to 1.50.11.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_11." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.10 to 1.50.11.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_11

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.10 to 1.50.11 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_10To1_50_11(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the caller's conversion information and the name ending
            // "UpgradeTo_1_50_11.ProjectUpdateScripts.Synchronization.sql". If this call throws,
            // the method leaves before the step is counted.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_11 + "Synchronization.sql");
            // Counts the one finished step, matching projectStepCount = 1; it is reached only
            // after the script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
