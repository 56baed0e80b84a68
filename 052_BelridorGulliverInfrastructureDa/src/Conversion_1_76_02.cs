/*
 * Runs the single bundled synchronization script that moves a project database from 1_76_01 to
 * 1_76_02, then signals one finished step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_01 NWK, CD, PROJECT into 1_76_02
    /// </summary>
    internal static class Conversion_1_76_02
    {
        #region PROJECT

        /// <summary>
        /// Start of the resource name used for the script executed below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_02.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the one completion report the method makes.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_01 ==&gt; 1_76_02.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_01To1_76_02(IDBConversionInformation sqlConversionInformation)
        {
            // Must return normally, otherwise the step report below never runs.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_02.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Last action of the method, after the script has finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
