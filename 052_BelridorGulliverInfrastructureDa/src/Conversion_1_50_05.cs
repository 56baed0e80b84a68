/*
 * Upgrades a SQL Server project from 1.50.04 to 1.50.05 by running one script and reporting a
 * single step. The script's resource name is the prefix constant with a file name appended. There
 * is no state and no version check here, so choosing to apply it only to a 1.50.04 project is the
 * caller's job.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class performs SQL server project file upgrade from 1.50.04 to 1.50.05
    /// </summary>
    internal static class Conversion_1_50_05
    {
        #region CONSTANTS_V1_50_05

        /// <summary>
        /// The physical location of the resources of the project file for 1.50.04 to 1.50.05.
        /// The scripts executed are based on SQL Server and if the database scripts need to follow a different
        /// path, that needs to be updated in this variable.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_50_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_50_05." +
           "ProjectUpdateScripts.";

        /// <summary>
        /// The total number of steps required for conversion of the project file from 1.50.04 to 1.50.05.
        /// This is hardcoded value in the current implementation, and any change in the conversion
        /// should have this value updated to ensure proper control in steps and
        /// the update of the progress bar.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion CONSTANTS_V1_50_05

        #region Public methods

        /// <summary>
        /// Performs project conversion from 1.50.04 to 1.50.05 and it consists of consecutive steps which steps will be invoked in sequence.
        /// </summary>
        /// <param name="sqlConversionInformation">Contains information required to succesfully upgrade project</param>
        internal static void PerformProjectConversion1_50_04To1_50_05(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name resolves to one ending
            // "UpgradeTo_1_50_05.ProjectUpdateScripts.Synchronization.sql". If the call throws,
            // the method exits and no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_50_05 + "Synchronization.sql");
            // Made only after the script call returns normally; this one call is what
            // projectStepCount = 1 accounts for.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Public methods
    }
}
