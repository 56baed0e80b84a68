/*
 * Upgrades a project database from 1.70.08 to 1.70.09. The only work is one embedded SQL script,
 * run through the shared script runner with the caller's conversion information, followed by one
 * progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.08 to version 1.70.09.
    /// </summary>
    internal static class Conversion_1_70_09
    {
        #region Project Scope ConvertTo1_70_09

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_09 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_09.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.08 to version 1.70.09
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.08 to version 1.70.09
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_08To1_70_09(IDBConversionInformation sqlConversionInformation)
        {
            // Reporting after the script means a step is counted only once its script has
            // returned. A throwing script stops the method here with nothing reported, so the one
            // step of projectStepCount stays uncounted.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_09.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_09
    }
}
