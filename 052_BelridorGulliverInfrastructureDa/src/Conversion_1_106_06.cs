/*
 * Upgrades a project database from 1.106.05 to 1.106.06 with one embedded synchronization script,
 * followed by one progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_106_06
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_06.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_106_05To1_106_06(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_06.ProjectUpdateScripts.Synchronization.sql");
    // The only step report, made after the script has returned, so progress reaches one only when
    // the script has succeeded.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
