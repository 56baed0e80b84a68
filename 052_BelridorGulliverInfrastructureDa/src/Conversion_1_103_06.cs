/*
 * Upgrades a project database from 1.103.05 to 1.103.06 by running one embedded synchronization
 * script and then reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_103_06
{
  internal const string projectResourcePathPrefix_ConvertTo1_103_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_06.ProjectUpdateScripts.";
  /// <summary>
  /// One, which matches the single progress report made after the synchronization script.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_103_05To1_103_06(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_06.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
