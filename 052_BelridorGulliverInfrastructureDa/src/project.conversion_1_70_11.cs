/*
 * Upgrades a project database from 1.70.10 to 1.70.11 by executing one embedded SQL script and
 * then reporting one finished step. The conversion information is handed to the script runner
 * unchanged.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.10 to version 1.70.11.
    /// </summary>
    internal static class Conversion_1_70_11
    {
        #region Project Scope ConvertTo1_70_11

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_11 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_11.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.10 to version 1.70.11
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.10 to version 1.70.11
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_10To1_70_11(IDBConversionInformation sqlConversionInformation)
        {
            // The order matters: the report says the step is done, so it follows the script. If
            // the script fails, the exception passes up with no step counted. Renaming or moving
            // the script file means updating this full resource name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_11.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_11
    }
}
