/*
 * Upgrades a project database from 1.105.03 to 1.105.04 with one embedded synchronization script,
 * followed by a single progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_04
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_04.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_03To1_105_04(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_04.ProjectUpdateScripts.Synchronization.sql");
    // This runs only after the script returns. An exception from the script skips the report for
    // this step.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
