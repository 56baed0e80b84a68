/*
 * Carries a project database from 1.69.13 to 1.69.14 by running one embedded SQL script and then
 * reporting one finished step to the version manager, which matches projectStepCount of 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.69.13 to version 1.69.14.
    /// </summary>
    internal static class Conversion_1_69_14
    {
        #region Project Scope ConvertTo1_69_14

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_14 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_14.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.69.13 to version 1.69.14
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.69.13 to version 1.69.14
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_69_13To1_69_14(IDBConversionInformation sqlConversionInformation)
        {
            // The report runs only if the script call returns normally. An exception from the
            // script skips the report and leaves this method, so no step is counted for a failed
            // upgrade. The two statements share one line and form a single step: script first,
            // then report. The conversion information is passed through unchanged.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_14.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_69_14
    }
}
