/*
 * Upgrades a project database from 1.104.05 to 1.104.06 by running one embedded synchronization
 * script and then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_104_06
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_06.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_104_05To1_104_06(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_06.ProjectUpdateScripts.Synchronization.sql");
    // If the script call throws, this report is skipped and the exception leaves the method.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
