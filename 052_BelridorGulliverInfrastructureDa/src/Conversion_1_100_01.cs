/*
 * Runs one project upgrade step from 1.100.0 to 1.100.01: it executes the embedded Processor.sql
 * under this namespace prefix, then reports the step complete, matching projectStepCount of 1.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_100_01
{
    internal const string projectResourcePathPrefix_ConvertTo1_100_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_100_01.ProjectUpdateScripts.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_100_0To1_100_01(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                    $"{projectResourcePathPrefix_ConvertTo1_100_01}Processor.sql");
        // Reached only when the script did not throw.
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
