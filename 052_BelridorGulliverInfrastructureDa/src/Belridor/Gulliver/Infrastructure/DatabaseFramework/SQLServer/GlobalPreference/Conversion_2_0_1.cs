/*
 * Upgrades a global-preference database from 2.0.0 to 2.0.1 only when the configured product type
 * passes IsQuantumProduct, running Script.sql from the UpgradeTo_2_0_1 folder and reporting one
 * completed step; for any other product type the method returns without running a script or
 * reporting a step.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class Conversion_2_0_1
{
    internal const string projectResourcePathPrefix_ConvertTo2_0_1 =
        $"{SQLServerGlobalPreferenceEntityDefinitions.resourcePathPrefix}.UpgradeTo_2_0_1.";

    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion2_0_0To2_0_1(IDBConversionInformation sqlConversionInformation)
    {
        if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        $"{projectResourcePathPrefix_ConvertTo2_0_1}Script.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
