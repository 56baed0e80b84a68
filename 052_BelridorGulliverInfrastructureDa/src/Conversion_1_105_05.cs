/*
 * Upgrades a project database from 1.105.04 to 1.105.05 by running one synchronization script and
 * then reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_05
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_05.ProjectUpdateScripts.";
  /// <summary>
  /// One, which matches the single report that follows the synchronization script.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_04To1_105_05(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_05.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
