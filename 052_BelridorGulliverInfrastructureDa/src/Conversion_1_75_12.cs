/*
 * Takes a project database from 1_75_11 to 1_75_12: the bundled synchronization script runs, and
 * then one finished step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_11 NWK, CD, PROJECT into 1_75_12
    /// </summary>
    internal static class Conversion_1_75_12
    {
        #region PROJECT

        /// <summary>
        /// Prefix shared by this package's project scripts; the name executed below begins with it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_12.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one step the method reports.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_11 ==&gt; 1_75_12.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_11To1_75_12(IDBConversionInformation sqlConversionInformation)
        {
            // If the script throws, the method exits before the step report.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_12.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Only reached after the script call above has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
