/*
 * Converts from 1.55.12 to 1.55.13 by executing one script resource and then reporting one
 * finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_13
  {
    internal const string projectResourcePathPrefix_ConvertTo1_55_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_13.ProjectUpdateScripts.";
    internal const int projectStepCount = 1;

    internal static void PerformProjectConversion1_55_12To1_55_13(IDBConversionInformation sqlConversionInformation)
    {
      // Concatenates the dot-terminated UpgradeTo_1_55_13 prefix with "Synchronization.sql" to
      // form the resource name.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_13, "Synchronization.sql"));
      // Skipped when the script throws; one report matches projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
  }
}
