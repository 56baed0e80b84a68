/*
 * Upgrades a project database from 1.104.04 to 1.104.05 by running its synchronization script once
 * and reporting one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_104_05
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_05.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_104_04To1_104_05(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_05.ProjectUpdateScripts.Synchronization.sql");
    // This single report lines up with the step count of one, so progress reaches its end only
    // after the script has succeeded.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
