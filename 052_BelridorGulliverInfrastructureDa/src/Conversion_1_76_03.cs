/*
 * Upgrades a project database from 1_76_02 to 1_76_03 in one step: a bundled synchronization
 * script runs, then completion is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_02 NWK, CD, PROJECT into 1_76_03
    /// </summary>
    internal static class Conversion_1_76_03
    {
        #region PROJECT

        /// <summary>
        /// The executed script's name is built from this prefix and the file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_03.ProjectUpdateScripts.";
        /// <summary>
        /// Single step, equal to the number of completion reports below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_02 ==&gt; 1_76_03.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_02To1_76_03(IDBConversionInformation sqlConversionInformation)
        {
            // Runs before the report; if it throws, the step is left unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_03.ProjectUpdateScripts.Synchronization.sql"
                    );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
