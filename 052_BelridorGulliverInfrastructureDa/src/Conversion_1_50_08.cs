/*
 * Upgrades a SQL Server project from 1.50.07 to 1.50.08 by running one script and then reporting
 * one finished step. The script's resource name is the prefix constant with a file name appended.
 * No state is held and no version is checked, so the caller decides that this runs only on a
 * 1.50.07 project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.07 to 1.50.08
    /// </summary>
    internal static class Conversion_1_50_08
    {
        #region CONSTANTS_V1_50_08

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.07 to 1.50.08.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_08." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.07 to 1.50.08.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_08

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.07 to 1.50.08 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_07To1_50_08(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name becomes the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_50_08.ProjectUpdateScripts.Synchronization.sql". If this throws, the
            // progress call below never runs.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_08 + "Synchronization.sql");
            // Reached only when the script call returned normally; the one call that
            // projectStepCount = 1 stands for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
