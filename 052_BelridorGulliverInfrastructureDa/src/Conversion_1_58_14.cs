/*
 * Moves a saved project database from schema 1.58.13 to 1.58.14 by running one embedded
 * Synchronization.sql script, then reports that single step as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_58_14
    {
        internal const string projectResourcePathPrefix_ConvertTo1_58_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_58_14.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one OnConversionStepCompletedInternal call below, so adding a step to the
        /// method means raising this count too.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_58_13To1_58_14(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_14 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
