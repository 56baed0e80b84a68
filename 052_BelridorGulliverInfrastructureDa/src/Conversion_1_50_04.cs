/*
 * Upgrades a SQL Server project from 1.50.03 to 1.50.04 with a single script and then reports one
 * finished step. The script's resource name is the prefix constant with a file name appended. The
 * class holds no state and the method checks no version, so running it only on a 1.50.03 project
 * is up to the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.03 to 1.50.04
    /// </summary>
    internal static class Conversion_1_50_04
    {
        #region CONSTANTS_V1_50_04

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.03 to 1.50.04.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_04." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.03 to 1.50.04.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_04

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.03 to 1.50.04 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_03To1_50_04(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the conversion information and the name ending
            // "UpgradeTo_1_50_04.ProjectUpdateScripts.Synchronization.sql"; the prefix already
            // ends with a dot. An exception skips the progress call below.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_04 + "Synchronization.sql");
            // Counts the one completed step, matching projectStepCount = 1; it is reached only
            // after the script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
