/*
 * Converts from 1.55.11 to 1.55.12 by executing one script resource and then reporting one
 * completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_12
  {
    internal const string projectResourcePathPrefix_ConvertTo1_55_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_12.ProjectUpdateScripts.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_55_11To1_55_12(IDBConversionInformation sqlConversionInformation)
    {
      // The resource name is the dot-terminated UpgradeTo_1_55_12 prefix plus
      // "Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_12, "Synchronization.sql"));
      // Runs only after the script returns; this single report equals projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
  }
}
