/*
 * Converts from 1.55.26 to 1.55.27 in two steps. It runs Synchronization.sql and then PostSync.sql
 * from the UpgradeTo_1_55_27 prefix, reporting each step once its script returns.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_27
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_27 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_27.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 2;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.27.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_26To1_55_27(IDBConversionInformation sqlConversionInformation)
    {
      // This is the first of the two scripts. It must finish and be reported before PostSync.sql
      // runs.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_27, "Synchronization.sql"));
      // Reports step one of two; if PostSync.sql then throws, exactly one of the two steps will
      // have been reported.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
      // Runs PostSync.sql under the same dot-terminated prefix, only after Synchronization.sql has
      // completed.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_27, "PostSync.sql"));
      // The second report makes the total 2, matching projectStepCount; the two must stay equal.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
