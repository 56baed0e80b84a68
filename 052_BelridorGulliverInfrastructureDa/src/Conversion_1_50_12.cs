/*
 * Upgrades a SQL Server project from 1.50.11 to 1.50.12 by running one script and reporting a
 * single step. The script's resource name is the prefix constant with a file name appended. No
 * state is kept and no version is checked, so running it only on a 1.50.11 project is left to the
 * caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.11 to 1.50.12
    /// </summary>
    internal static class Conversion_1_50_12
    {
        #region CONSTANTS_V1_50_12

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.11 to 1.50.12.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_12." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.11 to 1.50.12.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_12

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.11 to 1.50.12 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_11To1_50_12(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_50_12.ProjectUpdateScripts.Synchronization.sql". A throw from this call
            // skips the progress call below.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_12 + "Synchronization.sql");
            // Made only after the script call returns normally; this one call is what
            // projectStepCount = 1 accounts for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
