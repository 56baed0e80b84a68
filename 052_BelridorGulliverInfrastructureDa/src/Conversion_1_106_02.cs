/*
 * Upgrades a project database from 1.106.01 to 1.106.02 by running one embedded synchronization
 * script and then reporting a single step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_106_02
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_02.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_106_01To1_106_02(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_02.ProjectUpdateScripts.Synchronization.sql");
    // This is reached only after the script has returned. An exception skips the report and leaves
    // the method.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
