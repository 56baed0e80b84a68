/*
 * Upgrades a project database from 1.106.03 to 1.106.04. A rentable space programming criteria
 * script runs first, then the object delete script, with one progress step reported after each.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_106_04
{
  internal const string projectResourcePathPrefix_ConvertTo1_106_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_04.ProjectUpdateScripts.";
  /// <summary>
  /// Two, matching the reports made after the criteria script and after the delete script.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_106_03To1_106_04(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_04.ProjectUpdateScripts.RentableSpaceProgrammingCriteria.sql");
    // This is reported before the delete begins, so a failure in the delete leaves only this first
    // step counted.
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    // Delete requires synchronization to have been done because it deletes all the objects
    // which then reload so they can sync them as new objects
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_04.ProjectUpdateScripts.DeleteObjectByObject.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
