/*
 * Runs one embedded Synchronization script for every product type to raise the schema one version,
 * then tells the version manager a step has finished.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_02
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_102_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_02.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_102_01To1_102_02(IDBConversionInformation sqlConversionInformation)
        {
            // The script runs first and the progress report second, so a failing script leaves
            // this step uncounted.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_02.projectResourcePathPrefix_ConvertTo1_102_02 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
