/*
 * Performs the 1.70.04 to 1.70.05 project upgrade, which here is one embedded SQL script followed
 * by one progress report to the version manager, matching projectStepCount of 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.04 to version 1.70.05.
    /// </summary>
    internal static class Conversion_1_70_05
    {
        #region Project Scope ConvertTo1_70_05

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_05.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.04 to version 1.70.05
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.04 to version 1.70.05
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_04To1_70_05(IDBConversionInformation sqlConversionInformation)
        {
            // The report is sent only after the script call completes, and an exception from the
            // script reaches the caller with no step counted. The script name is the full embedded
            // resource name, so it has to stay in line with the folder and file name of the .sql
            // script.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_05.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_05
    }
}
