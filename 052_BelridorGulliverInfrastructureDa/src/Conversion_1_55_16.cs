/*
 * Converts from 1.55.15 to 1.55.16 by running one named script resource, then signalling one
 * finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_16
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_16.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.16.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_15To1_55_16(IDBConversionInformation sqlConversionInformation)
    {
      // The resource name is the UpgradeTo_1_55_16 project prefix, which already ends in a dot,
      // followed by "Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_16, "Synchronization.sql"));
      // Comes after the script, so a throwing script leaves the step unreported. The one report
      // here equals projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
