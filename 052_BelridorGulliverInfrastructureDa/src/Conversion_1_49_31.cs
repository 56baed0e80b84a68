/*
 * Upgrades a SQL Server project from 1.49.30 to 1.49.31 with one script and then reports a single
 * finished step. The script's resource name is the prefix constant with a file name appended. The
 * class keeps no state and the method checks no version, so choosing to run it only on a 1.49.30
 * project is the caller's job.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.30 to 1.49.31
    /// </summary>
    internal static class Conversion_1_49_31
    {
        #region CONSTANTS_V1_49_31

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.30 to 1.49.31.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_31 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_31." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.30 to 1.49.31.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_31

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.30 to 1.49.31 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_30To1_49_31(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the caller's conversion information and the name ending
            // "UpgradeTo_1_49_31.ProjectUpdateScripts.Synchronization.sql". Any exception leaves
            // the method here, so no step is reported for a failed script.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_31 + "Synchronization.sql");
            // Reached only when the script call returned normally; this one call matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
