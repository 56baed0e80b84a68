/*
 * Applies one embedded Synchronization script for every product type and then reports a single
 * completed conversion step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_04
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_102_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_102_03To1_102_04(IDBConversionInformation sqlConversionInformation)
        {
            // Forms the resource name from this version's prefix plus "Synchronization.sql";
            // progress is reported only once the call has returned.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_04.projectResourcePathPrefix_ConvertTo1_102_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
