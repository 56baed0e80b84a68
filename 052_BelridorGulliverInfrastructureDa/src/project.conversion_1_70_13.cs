/*
 * Performs the project upgrade from 1.70.12 to 1.70.13, which runs one embedded SQL script and
 * then reports one completed step, in line with projectStepCount of 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.12 to version 1.70.13.
    /// </summary>
    internal static class Conversion_1_70_13
    {
        #region Project Scope ConvertTo1_70_13

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_13 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_13.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.12 to version 1.70.13
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.12 to version 1.70.13
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_12To1_70_13(IDBConversionInformation sqlConversionInformation)
        {
            // The two calls run in sequence with nothing caught, so a failing script leaves this
            // step unreported and passes its exception up. The string must name the embedded
            // script exactly, including the UpgradeTo_1_70_13 folder segment.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_13.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_13
    }
}
