/*
 * Converts from 1.55.20 to 1.55.21 in two steps. It runs Synchronization.sql and then PostSync.sql
 * under the same prefix, reporting after each script returns.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_21
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_21 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_21.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 2;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.21.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_20To1_55_21(IDBConversionInformation sqlConversionInformation)
    {
      // This is the first script; PostSync.sql is not started until this one and its report have
      // finished.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_21, "Synchronization.sql"));
      // Reports step one of two before PostSync.sql runs, so if the second script throws, exactly
      // one step will have been reported.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
      // Runs PostSync.sql from the same dot-terminated UpgradeTo_1_55_21 prefix, after
      // Synchronization.sql has completed.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_21, "PostSync.sql"));
      // The second report brings the total to 2, matching projectStepCount; keep the constant and
      // the number of reports equal.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
