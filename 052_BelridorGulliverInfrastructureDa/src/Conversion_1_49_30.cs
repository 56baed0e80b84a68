/*
 * Upgrades a SQL Server project from 1.49.29 to 1.49.30 by running one script and reporting one
 * completed step. The script's resource name is the prefix constant with a file name appended.
 * There is no state and no version check here, so the caller must only apply it to a 1.49.29
 * project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.29 to 1.49.30
    /// </summary>
    internal static class Conversion_1_49_30
    {
        #region CONSTANTS_V1_49_30

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.29 to 1.49.30.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_30 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_30." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.29 to 1.49.30.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_30

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.29 to 1.49.30 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_29To1_49_30(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name resolves to one ending
            // "UpgradeTo_1_49_30.ProjectUpdateScripts.Synchronization.sql". If this call throws,
            // the method exits before any progress is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_30 + "Synchronization.sql");
            // The sole progress call, made only once the script has returned; it is what
            // projectStepCount = 1 accounts for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
