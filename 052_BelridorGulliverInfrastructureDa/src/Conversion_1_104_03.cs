/*
 * Upgrades a project database from 1.104.02 to 1.104.03 with one embedded synchronization script,
 * followed by a single progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_104_03
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_03.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_104_02To1_104_03(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_03.ProjectUpdateScripts.Synchronization.sql");
    // This is reached only after the script returns. If the script throws, no step is reported for
    // this conversion.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
