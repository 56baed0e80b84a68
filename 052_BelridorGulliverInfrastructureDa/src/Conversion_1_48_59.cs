/*
 * Upgrades the alerts database, not the project database, from 1.48.58 to 1.48.59 by running one
 * embedded script and reporting one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_59
    {
        /// <summary>
        /// Uses the AlertsUpdateScripts folder, so the resource is looked up among alerts scripts
        /// rather than project scripts.
        /// </summary>
        internal const string alertsResourcePathPrefix_ConvertTo1_48_59 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_59.AlertsUpdateScripts.";
        /// <summary>
        /// Counts alerts steps; the method below reports exactly one of them.
        /// </summary>
        internal const int alertsStepCount = 1;

        internal static void PerformAlertsConversion1_48_58To1_48_59(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                alertsResourcePathPrefix_ConvertTo1_48_59 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
