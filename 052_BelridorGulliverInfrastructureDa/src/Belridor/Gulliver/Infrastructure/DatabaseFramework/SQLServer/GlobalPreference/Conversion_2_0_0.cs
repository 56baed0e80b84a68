/*
 * Upgrades a global-preference database from 1.2.1 to 2.0.0 by running Script.sql from the
 * UpgradeTo_2_0_0 resource folder, then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_2_0_0
{
    internal const string projectResourcePathPrefix_ConvertTo2_0_0 = $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_2_0_0.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_2_1To2_0_0(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo2_0_0}Script.sql");
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
