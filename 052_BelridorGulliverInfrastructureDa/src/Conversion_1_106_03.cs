/*
 * Upgrades a project database from 1.106.02 to 1.106.03 by running four embedded scripts in
 * sequence: engraving style first, then the three link scripts. Progress is reported after each
 * script, so the step counter advances by one for each script.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

public static class Conversion_1_106_03
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_03.ProjectUpdateScripts.";
  /// <summary>
  /// Four, equal to the number of step reports below, and it should stay equal to them when scripts
  /// are added or removed.
  /// </summary>
  internal const int projectStepCount = 4;

  internal static void PerformProjectConversion1_106_02To1_106_03(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_03.ProjectUpdateScripts.EngravingStyle.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    // The link scripts run after engraving style. If any script throws, the later scripts and
    // their reports are skipped.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_03.ProjectUpdateScripts.Link.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_03.ProjectUpdateScripts.LinkNode.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_03.ProjectUpdateScripts.PegasusLinkNode.sql");
    // This is the final report, which brings the reported steps to four.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
