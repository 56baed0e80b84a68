/*
 * Upgrades the global preference database from 2.0.5 to 2.0.6 by running the Script.sql resource
 * under the UpgradeTo_2_0_6 prefix and then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;


namespace Belridor.Gulliver.Conversion.SQLite.Conversion
{
    static class Conversion_2_0_6
    {
        internal const string resourcePathPrefix_ConvertTo2_0_6 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.Conversion.UpgradeTo_2_0_6.";
        /// <summary>
        /// Has to equal the number of completion calls made below, which is one.
        /// </summary>
        internal const int stepCount = 1;
        internal static void PerformConversion2_0_5To2_0_6(IDBConversionInformation conversionInformation)
        {            
            ConversionUtilities.ExecuteResourceAsScript(conversionInformation, resourcePathPrefix_ConvertTo2_0_6 + "Script.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
