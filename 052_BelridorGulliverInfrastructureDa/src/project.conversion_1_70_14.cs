/*
 * Converts a project database from 1.70.13 to 1.70.14 by running a single embedded SQL script
 * through the shared script runner and then reporting one finished step, as projectStepCount of 1
 * states.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.13 to version 1.70.14.
    /// </summary>
    internal static class Conversion_1_70_14
    {
        #region Project Scope ConvertTo1_70_14

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_14 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_14.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.13 to version 1.70.14
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.13 to version 1.70.14
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_13To1_70_14(IDBConversionInformation sqlConversionInformation)
        {
            // Progress is reported after the script, never before, so a step is counted only for a
            // script that returned without throwing. An exception from the script leaves the
            // method with nothing reported. The script is found by its full embedded resource
            // name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_14.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_14
    }
}
