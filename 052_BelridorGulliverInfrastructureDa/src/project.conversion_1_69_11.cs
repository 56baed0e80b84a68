/*
 * Upgrades a project database from 1.69.10 to 1.69.11 by running three embedded SQL scripts in a
 * fixed order. After each script, it reports one finished step to the version manager. The three
 * reports, one per script, match projectStepCount of 3.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.69.010 to version 1.69.11.
    /// </summary>
    internal static class Conversion_1_69_11
    {
        #region Project Scope ConvertTo1_69_11

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_11 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_11.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.69.010 to version 1.69.11
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Perform the slave database conversion from version 1.69.010 to version 1.69.11
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_69_010To1_69_11(IDBConversionInformation sqlConversionInformation)
        {
            // This script runs first. Nothing here catches exceptions, so the later scripts of
            // this upgrade run only if this one returns without throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_11.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // The second script starts only after the first has completed and its step has been
            // reported, so it works on the data the first one left.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_11.ProjectUpdateScripts.Synchronization2.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // This is the last script and the third progress report. If it throws, two steps are
            // already counted and the exception goes to the caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_11.ProjectUpdateScripts.Synchronization3.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_69_11
    }
}
