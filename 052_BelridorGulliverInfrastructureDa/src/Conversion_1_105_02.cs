/*
 * Upgrades a project database from 1.105.01 to 1.105.02 by running one synchronization script and
 * reporting a single completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_105_02
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_02.ProjectUpdateScripts.";
  internal const int projectStepCount = 1;

  internal static void PerformProjectConversion1_105_01To1_105_02(
    IDBConversionInformation sqlConversionInformation)
  {
    // The resource name must match the embedded script exactly, and it begins with the prefix
    // constant above.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_02.ProjectUpdateScripts.Synchronization.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
