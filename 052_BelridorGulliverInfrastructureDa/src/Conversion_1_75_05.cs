/*
 * Upgrades an alerts database, not a project database, from 1_75_04 to 1_75_05 by running one
 * synchronization script and reporting the finished step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_04 NWK, CD, PROJECT into 1_75_05
    /// </summary>
    internal static class Conversion_1_75_05
    {
        #region Alerts
        /// <summary>
        /// This is the alerts counterpart of the project prefixes in the other conversion classes,
        /// and the script name below starts with it.
        /// </summary>
        internal const String alertsResourcePathPrefix_ConvertTo1_75_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_05.AlertsUpdateScripts.";
        /// <summary>
        /// One step, matching the single completion report below.
        /// </summary>
        internal const Int32 alertsStepCount = 1;


        /// <summary>
        /// Runs the Alerts conversion 1_75_04 =&gt; 1_75_05.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformAlertsConversion1_75_04To1_75_05(IDBConversionInformation sqlConversionInformation)
        {
            // Loaded from the AlertsUpdateScripts resources rather than ProjectUpdateScripts.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_05.AlertsUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
