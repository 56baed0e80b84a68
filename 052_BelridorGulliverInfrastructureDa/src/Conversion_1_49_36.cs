/*
 * Upgrades a SQL Server project from 1.49.35 to 1.49.36 by running one script and then reporting
 * that step as done. The script's resource name is the prefix constant with a file name appended.
 * There is no state and no version check here, so applying it only to a 1.49.35 project is up to
 * the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.35 to 1.49.36
    /// </summary>
    internal static class Conversion_1_49_36
    {
        #region CONSTANTS_V1_49_36

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.35 to 1.49.36.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_36 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_36." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.35 to 1.49.36.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_36

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.35 to 1.49.36 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_35To1_49_36(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name resolves to one ending
            // "UpgradeTo_1_49_36.ProjectUpdateScripts.Synchronization.sql". If the call throws,
            // the exception propagates and no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_36 + "Synchronization.sql");
            // The only progress call, reached after the script returns normally; it matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
