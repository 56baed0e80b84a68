/*
 * Converts from 1.55.10 to 1.55.11 by running one script resource and then reporting one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_11
  {
    internal const string projectResourcePathPrefix_ConvertTo1_55_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_11.ProjectUpdateScripts.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_55_10To1_55_11(IDBConversionInformation sqlConversionInformation)
    {
      // The prefix ends in a dot, so appending "Synchronization.sql" forms the full resource name.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_11, "Synchronization.sql"));
      // Skipped if the script throws; its one report matches projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
  }
}
