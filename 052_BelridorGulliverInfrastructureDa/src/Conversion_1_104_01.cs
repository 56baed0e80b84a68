/*
 * Upgrades a project database from 1.104.00 to 1.104.01. The synchronization script runs first,
 * then the rentable space update script, and a progress step is reported after each one.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

public static class Conversion_1_104_01
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_01.ProjectUpdateScripts.";
  /// <summary>
  /// Two, one for each script the conversion method runs and reports.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_104_00To1_104_01(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_01.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    // This script starts only after the synchronization step has finished and been reported.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_01.ProjectUpdateScripts.UpdateRentableSpace.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
