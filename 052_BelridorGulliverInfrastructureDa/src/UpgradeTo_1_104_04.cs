/*
 * Upgrades a project database from 1.104.03 to 1.104.04. The door script always runs and is
 * reported. A synchronization script then runs, and is reported, only when the product type is not the
 * RDA manager or the current project database version passes the version check.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class UpgradeTo_1_104_04
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_04.ProjectUpdateScripts.";
  /// <summary>
  /// Counts both possible steps, although the second one is run and reported only when the
  /// condition holds.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_104_03To1_104_04(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_04.ProjectUpdateScripts.Door.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    // For RDA projects, we need to be on a version greater than 1.106 to include this script, since we cannot go from
    // RDA v.1.104 to a lower version
    if (GulliverConfiguration.Instance.ProductType != ProductType.RDAManager
        || DatabaseVersionExtensionMethods.IsDBVersionSupportedForMyRoom(DatabaseVersionManager.CurrentProjectVersion.DBVersion))
    {
      // Either side of the check is enough on its own. Both sides are read when the conversion
      // runs, one from the global configuration and one from the version manager's current project
      // version.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
        "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_04.ProjectUpdateScripts.Synchronization.sql");
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }
  }
}
