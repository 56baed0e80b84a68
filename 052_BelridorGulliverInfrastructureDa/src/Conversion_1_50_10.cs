/*
 * Upgrades a SQL Server project from 1.50.09 to 1.50.10 by running one script, then reporting one
 * completed step. The script's resource name is the prefix constant with a file name appended.
 * There is no state and no version check, so the caller must only run it on a 1.50.09 project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.09 to 1.50.10
    /// </summary>
    internal static class Conversion_1_50_10
    {
        #region CONSTANTS_V1_50_10

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.09 to 1.50.10.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_10." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.09 to 1.50.10.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_10

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.09 to 1.50.10 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_09To1_50_10(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name resolves to one ending
            // "UpgradeTo_1_50_10.ProjectUpdateScripts.Synchronization.sql". An exception here
            // propagates out and no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_10 + "Synchronization.sql");
            // The only progress call, made once the script call has returned; it matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
