/*
 * Upgrades a project database from 1.105.00 to 1.105.01 with a single embedded synchronization
 * script, followed by one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_01
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_01.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_00To1_105_01(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_01.ProjectUpdateScripts.Synchronization.sql");
    // The step is reported only after the script has returned, so the report follows the work it
    // counts.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
