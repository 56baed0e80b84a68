/*
 * Runs the 1.70.09 to 1.70.10 project upgrade as one step: it executes one embedded SQL script,
 * then reports that step complete to the version manager, as projectStepCount of 1 declares.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.09 to version 1.70.10.
    /// </summary>
    internal static class Conversion_1_70_10
    {
        #region Project Scope ConvertTo1_70_10

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_10 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_10.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.09 to version 1.70.10
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.09 to version 1.70.10
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_09To1_70_10(IDBConversionInformation sqlConversionInformation)
        {
            // No exception handling surrounds the script, so an error in it skips the step report
            // and goes straight to the caller. The string is the script's full embedded resource
            // name, tied to the folder UpgradeTo_1_70_10 and the file Synchronization.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_10.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_10
    }
}
