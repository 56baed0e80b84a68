/*
 * Upgrades a project database from 1.70.14 to 1.70.15 with one embedded SQL script and one
 * progress report to the version manager afterwards. The single report matches projectStepCount of
 * 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.14 to version 1.70.15.
    /// </summary>
    internal static class Conversion_1_70_15
    {
        #region Project Scope ConvertTo1_70_15

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_15 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_15.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.14 to version 1.70.15
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.14 to version 1.70.15
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_14To1_70_15(IDBConversionInformation sqlConversionInformation)
        {
            // The script call and the report run in order on one line. If the script throws, the
            // report is skipped and the exception reaches the caller. The string is the script's
            // full embedded resource name, so it must follow the script's folder and file name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_15.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_15
    }
}
