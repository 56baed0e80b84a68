/*
 * Takes a project database from 1.70.07 to 1.70.08 with a single embedded SQL script, then signals
 * one completed step to the version manager. That one signal is what projectStepCount of 1 counts.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.07 to version 1.70.08.
    /// </summary>
    internal static class Conversion_1_70_08
    {
        #region Project Scope ConvertTo1_70_08

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_08 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_08.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.07 to version 1.70.08
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.07 to version 1.70.08
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_07To1_70_08(IDBConversionInformation sqlConversionInformation)
        {
            // The script and its report share a line but run in order: if the script throws, the
            // report never happens and the exception leaves the method. The resource name must
            // match the embedded script exactly, including namespace, folder and file name.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_08.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_08
    }
}
