/*
 * Upgrades a project database from 1.105.08 to 1.105.09 by running one synchronization script and
 * then reporting one progress step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_09
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_09.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_08To1_105_09(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_09.ProjectUpdateScripts.Synchronization.sql");
    // This report comes after the script has returned, which matches the step count of one.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
