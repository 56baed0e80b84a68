/*
 * Brings a project database from 1_75_06 to 1_75_07 with one embedded synchronization script
 * followed by one step report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_06 NWK, CD, PROJECT into 1_75_07
    /// </summary>
    internal static class Conversion_1_75_07
    {
        #region PROJECT

        /// <summary>
        /// Shared start of this package's project script names, including the one executed below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_07.ProjectUpdateScripts.";
        /// <summary>
        /// Single step, since the method reports completion exactly once.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_06 ==&gt; 1_75_07.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_06To1_75_07(IDBConversionInformation sqlConversionInformation)
        {
            // The report runs only after this script call returns, so a failing script leaves the
            // step unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_07.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
