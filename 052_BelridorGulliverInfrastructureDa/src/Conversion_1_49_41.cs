/*
 * Upgrades a SQL Server project from 1.49.40 to 1.49.41 by running one script and then reporting
 * one completed step. The script's resource name is the prefix constant with a file name appended.
 * There is no state and no version check, so the caller decides that this runs only on a 1.49.40
 * project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.40 to 1.49.41
    /// </summary>
    internal static class Conversion_1_49_41
    {
        #region CONSTANTS_V1_49_41

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.40 to 1.49.41.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_41 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_41." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.40 to 1.49.41.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_41

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.40 to 1.49.41 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_40To1_49_41(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name resolves to one ending
            // "UpgradeTo_1_49_41.ProjectUpdateScripts.Synchronization.sql". An exception here
            // exits the method before the step is counted.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_41 + "Synchronization.sql");
            // Reached only when the script call returned normally; the one call that
            // projectStepCount = 1 stands for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
