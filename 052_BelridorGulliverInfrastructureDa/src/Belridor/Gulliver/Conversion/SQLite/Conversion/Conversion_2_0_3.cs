/*
 * Upgrades the global preference database from 2.0.2 to 2.0.3 by running the embedded Script.sql
 * resource under the UpgradeTo_2_0_3 prefix, then reports one completed progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;


namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_3
    {
        internal const string resourcePathPrefix_ConvertTo2_0_3 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_3.";
        /// <summary>
        /// Registered as this step's progress count; it matches the single completion call below.
        /// </summary>
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_2To2_0_3(IDBConversionInformation conversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_3 + "Script.sql");           
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
