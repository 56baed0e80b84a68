/*
 * Upgrades a SQL Server project from 1.49.26 to 1.49.27 with a single script and then reports that
 * one step as done. The script's resource name is the prefix constant with a file name appended.
 * The class holds no state and the method checks no version, so applying it only to a 1.49.26
 * project is left to the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.26 to 1.49.27
    /// </summary>
    internal static class Conversion_1_49_27
    {
        #region CONSTANTS_V1_49_27

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.26 to 1.49.27.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_27." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.26 to 1.49.27.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_27

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.26 to 1.49.27 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_26To1_49_27(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the caller's conversion information and the name ending
            // "UpgradeTo_1_49_27.ProjectUpdateScripts.Synchronization.sql"; the prefix already
            // ends with a dot. If this call throws, the exception leaves the method and no
            // progress is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_27 + "Synchronization.sql");
            // Runs only once the script call has returned, and is the single progress call that
            // projectStepCount = 1 stands for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
