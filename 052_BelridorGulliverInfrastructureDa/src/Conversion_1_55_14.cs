/*
 * Converts from 1.55.13 to 1.55.14 in two steps. It runs Synchronization.sql and then
 * Synchronization1.sql from the same prefix, reporting each step as soon as that script returns.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_14
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_14.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 2;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.14.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_13To1_55_14(IDBConversionInformation sqlConversionInformation)
    {
      // This is the first of two scripts. Its step is reported before Synchronization1.sql starts,
      // so a failure in the second script leaves exactly one of the two steps reported.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_14, "Synchronization.sql"));
      DatabaseVersionManager.OnConversionStepCompletedInternal();
      // Uses the same prefix with the file name "Synchronization1.sql". It runs only after the
      // first script and its report have completed.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_14, "Synchronization1.sql"));
      // The second report brings the count to 2, which matches projectStepCount; the constant and
      // the number of reports must change together.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
