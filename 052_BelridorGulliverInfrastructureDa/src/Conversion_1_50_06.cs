/*
 * Upgrades a SQL Server project from 1.50.05 to 1.50.06 with one script, then reports that step
 * complete. The script's resource name is the prefix constant with a file name appended. The class
 * keeps no state and the method makes no version check, so running it only on a 1.50.05 project is
 * left to the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.05 to 1.50.06
    /// </summary>
    internal static class Conversion_1_50_06
    {
        #region CONSTANTS_V1_50_06

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.05 to 1.50.06.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_06." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.05 to 1.50.06.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_06

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.05 to 1.50.06 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_05To1_50_06(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the caller's conversion information and the name ending
            // "UpgradeTo_1_50_06.ProjectUpdateScripts.Synchronization.sql". Any exception leaves
            // the method here, so a failed script reports no progress.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_06 + "Synchronization.sql");
            // The single completion call, reached after the script returns; it matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
