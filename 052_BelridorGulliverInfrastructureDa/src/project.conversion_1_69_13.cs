/*
 * Upgrades a project database from 1.69.12 to 1.69.13 by running three embedded SQL scripts in
 * this order: a synchronization script, a post-sync script and a second synchronization script.
 * Each script is followed by its own progress report, giving three, equal to projectStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.69.12 to version 1.69.13.
    /// </summary>
    internal static class Conversion_1_69_13
    {
        #region Project Scope ConvertTo1_69_13

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_13 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_13.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.69.12 to version 1.69.13
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Perform the slave database conversion from version 1.69.12 to version 1.69.13
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_69_12To1_69_13(IDBConversionInformation sqlConversionInformation)
        {
            // This first script must finish before PostSync runs, because the calls are plain
            // sequential statements with no exception handling.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_13.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync sits between the two synchronization scripts, so it runs on the result of
            // the first and before the second. Swapping these lines changes what each script sees.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_13.ProjectUpdateScripts.PostSync.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // This is the final script and the third step report. A failure here leaves two steps
            // already reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_13.ProjectUpdateScripts.Synchronization2.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_69_13
    }
}
