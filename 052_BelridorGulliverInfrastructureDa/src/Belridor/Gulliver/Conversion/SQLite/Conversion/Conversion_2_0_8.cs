/*
 * Upgrades the global preference database from 2.0.7 to 2.0.8, the last step in the chain, by
 * running the UpgradeTo_2_0_8 Script.sql resource and reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;


namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_8
    {
        internal const string resourcePathPrefix_ConvertTo2_0_8 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_8.";
        /// <summary>
        /// One completion call below, so one step.
        /// </summary>
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_7To2_0_8(IDBConversionInformation conversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_8 + "Script.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
