/*
 * Brings a project database from 1.70.02 to 1.70.03. One embedded SQL script runs with the
 * conversion information the caller passes, and then one finished step is reported to the version
 * manager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.02 to version 1.70.03.
    /// </summary>
    internal static class Conversion_1_70_03
    {
        #region Project Scope ConvertTo1_70_03

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_03.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.02 to version 1.70.03
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.02 to version 1.70.03
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_02To1_70_03(IDBConversionInformation sqlConversionInformation)
        {
            // Nothing is caught here, so a failing script ends the method before its progress
            // report and hands the exception to whatever called this conversion. A successful run
            // reports exactly one step, as projectStepCount says.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_03.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_03
    }
}
