/*
 * Upgrades a SQL Server project from 1.51.0 to 1.51.01 with a single script and then reports that
 * step as done. The script's resource name is the prefix constant with a file name appended. The
 * class holds no state and the method checks no version, so applying it only to a 1.51.0 project
 * is left to the caller.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.51.0 to 1.51.01
    /// </summary>
    internal static class Conversion_1_51_01
    {
        #region CONSTANTS_V1_51_01

        /// <summary>
        /// The physical location of the resources of the project file for 1.51.0 to 1.51.01.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_51_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_51_01." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.51.0 to 1.51.01.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_51_01

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.51.0 to 1.51.01 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_51_0To1_51_01(IDBConversionInformation sqlConversionInformation)
        {
            // Passes the conversion information and the name ending
            // "UpgradeTo_1_51_01.ProjectUpdateScripts.Synchronization.sql"; the prefix's trailing
            // dot separates it from the file name. A throw here exits before any progress is
            // reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_51_01 + "Synchronization.sql");
            // Counts the one finished step, matching projectStepCount = 1; it is reached only
            // after the script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
