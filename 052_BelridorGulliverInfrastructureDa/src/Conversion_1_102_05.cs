/*
 * Runs two embedded scripts in order, Synchronization.sql and then EmitterChannelConfig.sql,
 * reporting one completed step after each, so progress advances twice.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_102_05
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_102_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_102_05.ProjectUpdateScripts.";

        /// <summary>
        /// Two, one for each script-and-report pair below.
        /// </summary>
        internal const int projectStepCount = 2;

        #endregion constants

        internal static void PerformProjectConversion1_102_04To1_102_05(IDBConversionInformation sqlConversionInformation)
        {
            // Neither script is guarded by a product-type check. EmitterChannelConfig.sql runs
            // only after Synchronization.sql has returned, so it sees that script's changes. A
            // throw from the first script skips the second.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_05.projectResourcePathPrefix_ConvertTo1_102_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_102_05.projectResourcePathPrefix_ConvertTo1_102_05 + "EmitterChannelConfig.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
