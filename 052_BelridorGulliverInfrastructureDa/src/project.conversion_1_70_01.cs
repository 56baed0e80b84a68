/*
 * Upgrades a project database from 1.70.00 to 1.70.01. One embedded SQL script does all the data
 * work, and one call to the version manager then marks that step done, the one step that
 * projectStepCount counts.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.00 to version 1.70.01.
    /// </summary>
    internal static class Conversion_1_70_01
    {
        #region Project Scope ConvertTo1_70_01

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_01 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_01.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.00 to version 1.70.01
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.00 to version 1.70.01
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_00To1_70_01(IDBConversionInformation sqlConversionInformation)
        {
            // The script runs first and the report second, because the report claims the work is
            // finished and must not be sent before the script has run. If the script throws, the
            // report is skipped and the exception propagates to the caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_01.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_01
    }
}
