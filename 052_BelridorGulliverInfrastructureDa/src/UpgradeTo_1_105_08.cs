/*
 * Upgrades a project database from 1.105.07 to 1.105.08. The advanced conditional programming move
 * script runs first, then the normal and variable programming move script, with a step reported
 * after each.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal static class UpgradeTo_1_105_08
{
  internal const string projectResourcePathPrefix_ConvertTo1_105_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_08.ProjectUpdateScripts.";
  /// <summary>
  /// Two, one for each move script, and each report follows its own script.
  /// </summary>
  internal const int projectStepCount = 2;

  internal static void PerformProjectConversion1_105_07To1_105_08(
    IDBConversionInformation sqlConversionInformation)
  {
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_08.ProjectUpdateScripts.MoveAdvancedConditionalProgramming.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();

    // This runs second, only after the first move has finished and been reported.
    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
      "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_105_08.ProjectUpdateScripts.MoveNormalAndVariableProgramming.sql");
    DatabaseVersionManager.OnConversionStepCompletedInternal();
  }
}
