/*
 * Upgrades the alerts database, not the project database, from 1.53.08 to 1.53.09 by running one
 * embedded Synchronization.sql script and reporting one completed step.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_09
    {
        #region Fields



        /// <summary>
        /// This points at the AlertsUpdateScripts folder instead of ProjectUpdateScripts. Joining
        /// it with a file name gives the embedded resource name.
        /// </summary>
        internal const string alertsResourcePathPrefix_ConvertTo1_53_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_09.AlertsUpdateScripts.";

        /// <summary>
        /// Equals the single progress report made by the alerts conversion below.
        /// </summary>
        internal const int alertsStepCount = 1;
        #endregion

        internal static void PerformAlertsConversion1_53_08To1_53_09(IDBConversionInformation sqlConversionInformation)
        {
            // With no exception handling here, a failing alerts script propagates and the step is
            // left unreported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_09.alertsResourcePathPrefix_ConvertTo1_53_09 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
