/*
 * Upgrades a SQL Server project from 1.49.27 to 1.49.28 by running one script and then reporting
 * one finished step. The script's resource name is the prefix constant with a file name appended.
 * Nothing here reads the current version or keeps state, so the caller decides that this runs only
 * on a 1.49.27 project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.27 to 1.49.28
    /// </summary>
    internal static class Conversion_1_49_28
    {
        #region CONSTANTS_V1_49_28

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.27 to 1.49.28.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_28 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_28." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.27 to 1.49.28.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_28

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.27 to 1.49.28 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_27To1_49_28(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name becomes the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_49_28.ProjectUpdateScripts.Synchronization.sql". An exception from this
            // call propagates out before the step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_28 + "Synchronization.sql");
            // Reached only after the script call returns normally; this one call matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
