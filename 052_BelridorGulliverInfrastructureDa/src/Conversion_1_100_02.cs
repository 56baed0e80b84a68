/*
 * Runs one project upgrade step from 1.100.01 to 1.100.02: it executes the embedded
 * Synchronization.sql under this namespace prefix, then reports one completed step, matching
 * projectStepCount of 1.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_100_02
    {
        internal const string projectResourcePathPrefix_ConvertTo1_100_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_100_02.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_100_01To1_100_02(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        $"{projectResourcePathPrefix_ConvertTo1_100_02}Synchronization.sql");
            // Reached only when the script did not throw.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
