/*
 * Upgrades a SQL Server project from 1.50.02 to 1.50.03 by running one script, then reporting that
 * step as done. The script's resource name is the prefix constant with a file name appended. No
 * state is kept and no version is read, so the caller must only apply it to a 1.50.02 project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.02 to 1.50.03
    /// </summary>
    internal static class Conversion_1_50_03
    {
        #region CONSTANTS_V1_50_03

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.02 to 1.50.03.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_03." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.02 to 1.50.03.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_03

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.02 to 1.50.03 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_02To1_50_03(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_50_03.ProjectUpdateScripts.Synchronization.sql". A throw here leaves
            // the method before any progress call.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_03 + "Synchronization.sql");
            // The only progress call, made once the script call has returned; it matches
            // projectStepCount = 1.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
