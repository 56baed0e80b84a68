/*
 * Upgrades the global preference database from 2.0.6 to 2.0.7 by running the Script.sql resource
 * under the UpgradeTo_2_0_7 prefix and then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;


namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_7
    {
        internal const string resourcePathPrefix_ConvertTo2_0_7 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_7.";
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_6To2_0_7(IDBConversionInformation conversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_7 + "Script.sql");
            // Called after the script so that a failed script is never counted as a finished step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
