/*
 * Moves a saved project database from schema 1.57.07 to 1.57.08 by running one embedded
 * Synchronization.sql script, then reports that single step as finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_57_08
    {
        internal const string projectResourcePathPrefix_ConvertTo1_57_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_08.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the one OnConversionStepCompletedInternal call below, so adding a step to the
        /// method means raising this count too.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_57_07To1_57_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_08 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
