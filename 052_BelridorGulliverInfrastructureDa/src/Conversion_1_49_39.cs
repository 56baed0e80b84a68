/*
 * Upgrades a SQL Server project from 1.49.38 to 1.49.39 by running one script and reporting a
 * single step. The script's resource name is the prefix constant with a file name appended. No
 * state is held and no version is checked, so choosing to apply it only to a 1.49.38 project is
 * the caller's job.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.38 to 1.49.39
    /// </summary>
    internal static class Conversion_1_49_39
    {
        #region CONSTANTS_V1_49_39

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.38 to 1.49.39.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_39 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_39." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.38 to 1.49.39.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_39

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.38 to 1.49.39 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_38To1_49_39(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name becomes the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_49_39.ProjectUpdateScripts.Synchronization.sql". An exception from this
            // call skips the progress call below.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_39 + "Synchronization.sql");
            // Made only after the script returns normally; this one call is what projectStepCount
            // = 1 accounts for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
