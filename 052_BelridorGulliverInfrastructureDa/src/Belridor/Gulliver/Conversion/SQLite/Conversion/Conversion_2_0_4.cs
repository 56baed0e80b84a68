/*
 * Upgrades the global preference database from 2.0.3 to 2.0.4 by running the Script.sql resource
 * under the UpgradeTo_2_0_4 prefix and then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;


namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_4
    {
        internal const string resourcePathPrefix_ConvertTo2_0_4 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_4.";
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_3To2_0_4(IDBConversionInformation conversionInformation)
        {
            // If the script throws, the progress step is never reported and the failure reaches
            // the conversion loop.
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_4 + "Script.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
