/*
 * Upgrades a project database from 1_76_00 to 1_76_01 by executing one embedded synchronization
 * script and reporting the step once the script has run.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_00 NWK, CD, PROJECT into 1_76_01
    /// </summary>
    internal static class Conversion_1_76_01
    {
        #region PROJECT

        /// <summary>
        /// The script resource name below is this prefix plus the script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_01.ProjectUpdateScripts.";
        /// <summary>
        /// One step, reported once at the end of the method.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_00 ==&gt; 1_76_01.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_00To1_76_01(IDBConversionInformation sqlConversionInformation)
        {
            // An exception here propagates and skips the step report.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_01.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
