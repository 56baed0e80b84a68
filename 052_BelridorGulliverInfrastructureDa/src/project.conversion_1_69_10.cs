/*
 * Upgrades a project database from version 1.69.09 to 1.69.10 by running one embedded SQL script
 * and then telling the version manager that one conversion step has finished. The caller supplies
 * the conversion information, and the method passes it straight to the script runner without
 * reading it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.69.09 to version 1.69.10.
    /// </summary>
    internal static class Conversion_1_69_10
    {
        #region Project Scope ConvertTo1_69_10

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_10 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_10.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.69.09 to version 1.69.10
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.69.09 to version 1.69.10
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_69_09To1_69_10(IDBConversionInformation sqlConversionInformation)
        {
            // The progress report comes only after the script call returns. If the script throws,
            // no step is counted and the exception passes to the caller. The single report matches
            // projectStepCount of 1.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_10.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_69_10
    }
}
