/*
 * Upgrades a SQL Server project from 1.51.01 to 1.51.02 with two scripts run in order,
 * Synchronization then PostSync. Each script's resource name is the prefix constant with its file
 * name appended. One completion is reported after each script, giving the two calls that
 * projectStepCount = 2 counts. The method checks no version and the class holds no state.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.51.01 to 1.51.02
    /// </summary>
    internal static class Conversion_1_51_02
    {
        #region CONSTANTS_V1_51_02

        /// <summary>
        /// The physical location of the resources of the project file for 1.51.01 to 1.51.02.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_02." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.51.01 to 1.51.02.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 2;

        #endregion CONSTANTS_V1_51_02

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.51.01 to 1.51.02 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_51_01To1_51_02(IDBConversionInformation sqlConversionInformation)
        {
            // Resolves to the name ending
            // "UpgradeTo_1_51_02.ProjectUpdateScripts.Synchronization.sql"; a throw here ends the
            // method before any progress is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_51_02 + "Synchronization.sql");
            // First of the two progress calls, reached only when the first script returned
            // normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Starts only after the first step has been reported; an exception here leaves that
            // first step counted but not this one.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_51_02 + "PostSync.sql");
            // Second and last completion call, which keeps the call count equal to
            // projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
