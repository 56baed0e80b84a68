/*
 * Raises the project schema one version by executing this version's Synchronization script for all
 * product types, followed by one progress report.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_06
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_102_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_06.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_102_05To1_102_06(IDBConversionInformation sqlConversionInformation)
        {
            // The report sits after the script call, so the step counts only once the script has
            // completed without throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_06.projectResourcePathPrefix_ConvertTo1_102_06 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
