/*
 * Moves a saved project database from schema 1.58.09 to 1.58.10 by running one embedded
 * Synchronization.sql script, then reports that single step as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_58_10
    {
        internal const string projectResourcePathPrefix_ConvertTo1_58_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_58_10.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one OnConversionStepCompletedInternal call below, so adding a step to the
        /// method means raising this count too.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_58_09To1_58_10(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_10 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
