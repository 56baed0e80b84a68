/*
 * Upgrades a global-preference database from 2.0.2 to 2.0.3 by running Script.sql from the
 * UpgradeTo_2_0_3 folder of the global-preference resource prefix, then reporting one completed
 * step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_2_0_3
{
    internal const string projectResourcePathPrefix_ConvertTo2_0_3 = $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_2_0_3.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion2_0_2To2_0_3(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                    $"{projectResourcePathPrefix_ConvertTo2_0_3}Script.sql");
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
