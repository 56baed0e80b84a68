/*
 * Upgrades a project database from 1.105.02 to 1.105.03 by running its synchronization script and
 * then reporting one step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_03
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_03.ProjectUpdateScripts.";
  /// <summary>
  /// One, equal to the single progress report made by the conversion method.
  /// </summary>
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_02To1_105_03(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_03.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
