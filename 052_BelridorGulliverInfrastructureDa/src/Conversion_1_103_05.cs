/*
 * Moves a project database from 1.103.04 to 1.103.05 by running two embedded SQL scripts in a
 * fixed order. Progress is reported to the version manager after each script finishes.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class Conversion_1_103_05
{
  internal const string projectResourcePathPrefix_ConvertTo1_103_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_05.ProjectUpdateScripts.";
  /// <summary>
  /// Two, which matches the two progress reports the conversion method makes, one for each script.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_103_04To1_103_05(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_05.ProjectUpdateScripts.RentableSpace.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
    
    // Delete requires synchronization to have been done because it deletes all the objects
    // which they then reload so they can sync them as new objects
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_05.ProjectUpdateScripts.DeleteObjectByObject.sql");
    // This line runs only if the delete script returned without throwing. An exception from that
    // script skips this report.
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
