/*
 * Ends this sequence of upgrades with one embedded Synchronization script, run for every product
 * type and followed by a single progress report.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_103_04
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_103_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion constants

        internal static void PerformProjectConversion1_103_03To1_103_04(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the 1_103_04 prefix with "Synchronization.sql" appended, and
            // the report comes after the call returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_103_04.projectResourcePathPrefix_ConvertTo1_103_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
