/*
 * Upgrades a global-preference database from 1.1.0 to 1.2.0 by running Script.sql from the
 * UpgradeTo_1_2_0 folder of the global-preference resource prefix, then reporting one completed
 * step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_1_2_0
{
    internal const string projectResourcePathPrefix_ConvertTo1_2_0 = $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_1_2_0.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_1_0To1_2_0(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                    $"{projectResourcePathPrefix_ConvertTo1_2_0}Script.sql");
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
