/*
 * Upgrades a SQL Server project from 1.49.37 to 1.49.38 with one script, then reports one finished
 * step. The script's resource name is the prefix constant with a file name appended. The class
 * keeps no state and the method reads no version, so the caller must only run it on a 1.49.37
 * project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.37 to 1.49.38
    /// </summary>
    internal static class Conversion_1_49_38
    {
        #region CONSTANTS_V1_49_38

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.37 to 1.49.38.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_38 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_38." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.37 to 1.49.38.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_38

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.37 to 1.49.38 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_37To1_49_38(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the caller's conversion information and the name ending
            // "UpgradeTo_1_49_38.ProjectUpdateScripts.Synchronization.sql". A throw here leaves
            // the method before the step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_38 + "Synchronization.sql");
            // Counts the single completed step, matching projectStepCount = 1; it is reached only
            // once the script call has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
