/*
 * Upgrades a project database from 1.106.04 to 1.106.05 by running one synchronization script and
 * then reporting a single step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_106_05
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_05.ProjectUpdateScripts.";
  /// <summary>
  /// One, which matches the single progress report made after the synchronization script.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_106_04To1_106_05(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_05.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
