/*
 * Upgrades a global-preference database from 1.2.0 to 1.2.1 by running Script.sql from the
 * UpgradeTo_1_2_1 folder of the global-preference resource prefix, then reporting one completed
 * step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_1_2_1
{
    internal const string projectResourcePathPrefix_ConvertTo1_2_1 = $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_1_2_1.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_2_0To1_2_1(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                    $"{projectResourcePathPrefix_ConvertTo1_2_1}Script.sql");
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
