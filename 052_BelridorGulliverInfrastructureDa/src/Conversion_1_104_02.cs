/*
 * Upgrades a project database from 1.104.01 to 1.104.02. An association script runs first and the
 * object delete script runs second, with one progress step reported after each.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_104_02
{
  internal const string projectResourcePathPrefix_ConvertTo1_104_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_02.ProjectUpdateScripts.";
  /// <summary>
  /// Two, equal to the number of step reports, so progress reaches its end only when both scripts
  /// have finished.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_104_01To1_104_02(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_02.ProjectUpdateScripts.PDGroupPDIndicatorAssociation.sql");
    // This is reported before the delete script starts, so progress shows the first script as done
    // even if the delete throws.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
    
    // Delete requires synchronization to have been done because it deletes all the objects
    // which they then reload so they can sync them as new objects
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_104_02.ProjectUpdateScripts.DeleteObjectByObject.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
