/*
 * Upgrades a SQL Server project from 1.49.33 to 1.49.34 by running one script, then reporting one
 * completed step. The script's resource name is the prefix constant with a file name appended. No
 * state is kept and no version is checked, so the caller is responsible for applying it only to a
 * 1.49.33 project.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.49.33 to 1.49.34
    /// </summary>
    internal static class Conversion_1_49_34
    {
        #region CONSTANTS_V1_49_34

        /// <summary>
        /// The physical location of the resources of the project file for 1.49.33 to 1.49.34.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_49_34 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_49_34." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.49.33 to 1.49.34.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_49_34

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.49.33 to 1.49.34 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_49_33To1_49_34(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the prefix plus "Synchronization.sql", ending
            // "UpgradeTo_1_49_34.ProjectUpdateScripts.Synchronization.sql". If this throws, the
            // progress call below is skipped.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_49_34 + "Synchronization.sql");
            // The single completion call, made after the script returns; it is what
            // projectStepCount = 1 counts.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
