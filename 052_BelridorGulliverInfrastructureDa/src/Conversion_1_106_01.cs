/*
 * Upgrades a project database from 1.106.00 to 1.106.01 by running its synchronization script once
 * and reporting one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_106_01
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_01.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_106_00To1_106_01(
    IDBConversionInformation sqlConversionInformation)
  {
    // The resource name begins with the prefix constant above and must match the embedded script's
    // name exactly.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_01.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
