/*
 * Runs one project upgrade step from A_B_Y to A_B_Z: it executes Synchronization.sql under the
 * UpgradeTo_A_B_Z resource prefix, then reports one completed step, matching projectStepCount of
 * 1.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_A_B_Z
{
    internal const string projectResourcePathPrefix_ConvertToA_B_Z = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_A_B_Z.ProjectUpdateScripts.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversionA_B_YToA_B_Z(IDBConversionInformation sqlConversionInformation)
    {
        ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                    $"{projectResourcePathPrefix_ConvertToA_B_Z}Synchronization.sql");
        DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
}
