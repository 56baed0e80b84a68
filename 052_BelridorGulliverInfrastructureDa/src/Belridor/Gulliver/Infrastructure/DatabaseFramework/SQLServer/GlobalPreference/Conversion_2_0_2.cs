/*
 * Upgrades a global-preference database from 2.0.1 to 2.0.2 only when the configured product type
 * passes IsRadioRa3Product, running Script.sql from the UpgradeTo_2_0_2 folder and reporting one
 * completed step; for any other product type the method returns without running a script or
 * reporting a step.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_2_0_2
{
    internal const string projectResourcePathPrefix_ConvertTo2_0_2 =
        $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_2_0_2.";

    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion2_0_1To2_0_2(IDBConversionInformation sqlConversionInformation)
    {
        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        $"{projectResourcePathPrefix_ConvertTo2_0_2}Script.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
