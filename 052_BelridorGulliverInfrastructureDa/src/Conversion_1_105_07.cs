/*
 * Upgrades a project database from 1.105.06 to 1.105.07 by running its synchronization script and
 * then reporting a single step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_07
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_07.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_06To1_105_07(
    IDBConversionInformation sqlConversionInformation)
  {
    // If this call throws, the report below does not happen and the exception passes to the
    // caller.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_07.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
