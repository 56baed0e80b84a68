/*
 * Upgrades a project database from 1.104.06 to 1.104.07 by running one synchronization script and
 * then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_104_07
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_07.ProjectUpdateScripts.";
  /// <summary>
  /// One, matching the single report the method makes after its only script.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_104_06To1_104_07(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_07.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
