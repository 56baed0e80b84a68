/*
 * Moves a project database from 1.70.11 to 1.70.12. One embedded SQL script does the conversion,
 * and one call to the version manager afterwards marks the single step counted by projectStepCount
 * as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.11 to version 1.70.12.
    /// </summary>
    internal static class Conversion_1_70_12
    {
        #region Project Scope ConvertTo1_70_12

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_12 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_12.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.11 to version 1.70.12
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.11 to version 1.70.12
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_11To1_70_12(IDBConversionInformation sqlConversionInformation)
        {
            // The report is reached only when the script returns normally; any exception from the
            // script runner ends the method first and reaches the caller. The name used is the
            // script's full resource name, built from namespace, folder and file.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_12.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_12
    }
}
