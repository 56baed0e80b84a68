/*
 * Moves a saved project database from schema 1.57.14 to 1.57.15 by running one embedded
 * Synchronization.sql script, then reports that single step as finished; no conversion message is
 * recorded for this step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Transactions;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_57_15
    {
        internal const string projectResourcePathPrefix_ConvertTo1_57_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_15.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one OnConversionStepCompletedInternal call below, so adding a step to the
        /// method means raising this count too.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_57_14To1_57_15(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_15 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
