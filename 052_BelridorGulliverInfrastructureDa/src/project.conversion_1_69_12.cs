/*
 * Moves a project database from 1.69.11 to 1.69.12 with one embedded SQL script, then reports a
 * single completed conversion step. Nothing else is read or changed here, and the conversion
 * information is only passed on to the script runner.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.69.11 to version 1.69.12.
    /// </summary>
    internal static class Conversion_1_69_12
    {
        #region Project Scope ConvertTo1_69_12

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_69_12 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_12.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.69.11 to version 1.69.12
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.69.11 to version 1.69.12
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_69_11To1_69_12(IDBConversionInformation sqlConversionInformation)
        {
            // The script is named by its full embedded resource name, built from the assembly
            // namespace and the script's folder path. Moving or renaming the .sql file means
            // changing this string too. Progress is reported once, after the script returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_69_12.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_69_12
    }
}
