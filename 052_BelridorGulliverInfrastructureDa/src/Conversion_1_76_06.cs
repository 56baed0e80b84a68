/*
 * Moves a project database from 1_76_05 to 1_76_06: the embedded synchronization script is
 * executed, then one finished step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_76_05 NWK, CD, PROJECT into 1_76_06
    /// </summary>
    internal static class Conversion_1_76_06
    {
        #region PROJECT

        /// <summary>
        /// The script name executed below is this prefix followed by the file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_76_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_06.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one step the method reports.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_76_05 ==&gt; 1_76_06.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_76_05To1_76_06(IDBConversionInformation sqlConversionInformation)
        {
            // If this call throws, the report below is skipped.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_76_06.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Last action of the method, after the script has run.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
