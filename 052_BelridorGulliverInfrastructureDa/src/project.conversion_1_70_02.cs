/*
 * Converts a project database from 1.70.01 to 1.70.02 by executing a single embedded SQL script
 * through the shared script runner and reporting one completed step, in step with projectStepCount
 * of 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.01 to version 1.70.02.
    /// </summary>
    internal static class Conversion_1_70_02
    {
        #region Project Scope ConvertTo1_70_02

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_02 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_02.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.01 to version 1.70.02
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.01 to version 1.70.02
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_01To1_70_02(IDBConversionInformation sqlConversionInformation)
        {
            // The string is the script's full embedded resource name. Under the usual .NET naming,
            // that is the assembly namespace followed by the folder path and file name, so the
            // string must change with any move or rename of the script. The step is reported once
            // the script returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_02.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_02
    }
}
