/*
 * Upgrades a SQL Server project from 1.49.25 to 1.49.26 by running three scripts in a fixed order:
 * PreSync, then Synchronization, then PostSync. Each script's resource name is the prefix constant
 * with its file name appended. One completion is reported after each script returns, so the three
 * calls match projectStepCount = 3. The method checks no version and the class holds no state, so
 * applying it only to a 1.49.25 project is left to the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.25 to 1.49.26
    /// </summary>
    internal static class Conversion_1_49_26
    {
        #region CONSTANTS_V1_49_26

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.25 to 1.49.26.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_26." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.25 to 1.49.26.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion CONSTANTS_V1_49_26

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.25 to 1.49.26 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_25To1_49_26(IDBConversionInformation sqlConversionInformation)
        {
            // First step; the full resource name ends in
            // "UpgradeTo_1_49_26.ProjectUpdateScripts.PreSync.sql".
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_26 + "PreSync.sql");
            // Reported only after PreSync returns; if the script call throws, this call and every
            // later step are skipped.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Starts only once PreSync has finished and its step has been reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_26 + "Synchronization.sql");
            // Second of the three progress calls.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Last script, run only after both earlier steps completed without throwing.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_26 + "PostSync.sql");
            // Third and final completion call, which keeps the number of calls equal to
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
