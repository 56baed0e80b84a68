/*
 * Single-step upgrade that runs the embedded Synchronization.sql under this version's prefix and
 * then reports one finished step.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_103_01
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_103_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_01.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_103_00To1_103_01(IDBConversionInformation sqlConversionInformation)
        {
            // Unlike the guarded steps elsewhere, this call runs for every product type.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_103_01.projectResourcePathPrefix_ConvertTo1_103_01 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
