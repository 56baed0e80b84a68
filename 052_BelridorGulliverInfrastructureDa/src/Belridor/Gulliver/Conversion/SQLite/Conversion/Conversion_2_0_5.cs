/*
 * Upgrades the global preference database from 2.0.4 to 2.0.5 by running the Script.sql resource
 * under the UpgradeTo_2_0_5 prefix, then reporting one completed progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_5
    {
        internal const string resourcePathPrefix_ConvertTo2_0_5 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_5.";
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_4To2_0_5(IDBConversionInformation conversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_5 + "Script.sql");
            // Progress is reported only after the whole script has run, which keeps the count in
            // line with stepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
