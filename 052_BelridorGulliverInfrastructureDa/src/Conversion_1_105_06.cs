/*
 * Upgrades a project database from 1.105.05 to 1.105.06 with one embedded synchronization script,
 * followed by one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_06
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_06.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_05To1_105_06(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_06.ProjectUpdateScripts.Synchronization.sql");
    // The only step report here, made after the script has run, which keeps progress in line with
    // a step count of one.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
