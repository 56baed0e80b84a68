/*
 * Upgrades a project database from 1.70.03 to 1.70.04 by running five embedded SQL scripts
 * strictly in order: Synchronization, then Synchronization2 through Synchronization5. After each
 * script returns, the version manager is told that one step has finished, so progress advances
 * once per script.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.03 to version 1.70.04.
    /// </summary>
    internal static class Conversion_1_70_04
    {
        #region Project Scope ConvertTo1_70_04

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.03 to version 1.70.04
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 5;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.03 to version 1.70.04
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_03To1_70_04(IDBConversionInformation sqlConversionInformation)
        {
            // This is the first script. Each later script starts only after the one before it has
            // returned, so each one sees the data as the previous script left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Second script and second step report; this runs only if the first script returned
            // without throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.Synchronization2.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Third script. A failure here leaves two steps reported, skips the remaining two
            // scripts and sends the exception to the caller.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.Synchronization3.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Fourth script and report. If it throws, Synchronization5 never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.Synchronization4.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Last script of this upgrade and last progress report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_04.ProjectUpdateScripts.Synchronization5.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_04
    }
}
