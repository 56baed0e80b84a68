/*
 * Brings a project database from 1_76_04 to 1_76_05 by executing one bundled synchronization
 * script, followed by a single step report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_04 NWK, CD, PROJECT into 1_76_05
    /// </summary>
    internal static class Conversion_1_76_05
    {
        #region PROJECT

        /// <summary>
        /// Prefix of the script resource name used below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_05.ProjectUpdateScripts.";
        /// <summary>
        /// Kept at 1 to match the single step report.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_04 ==&gt; 1_76_05.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_04To1_76_05(IDBConversionInformation sqlConversionInformation)
        {
            // Executes first; an exception here leaves the method and no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_05.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Runs only after the script has completed.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
