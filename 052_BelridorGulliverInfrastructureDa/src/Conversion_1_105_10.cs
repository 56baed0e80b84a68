/*
 * Upgrades a project database from 1.105.09 to 1.105.10 with a single embedded synchronization
 * script, followed by one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_10
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_10.ProjectUpdateScripts.";
  /// <summary>
  /// One, which matches the single report made after the synchronization script.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_09To1_105_10(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_10.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
