/*
 * Converts from 1.55.14 to 1.55.15 by executing one script resource and then reporting one
 * completed step to DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_15
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_15.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.15.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_14To1_55_15(IDBConversionInformation sqlConversionInformation)
    {
      // Appending "Synchronization.sql" to the prefix gives
      // "...UpgradeTo_1_55_15.ProjectUpdateScripts.Synchronization.sql"; the prefix's trailing dot
      // separates the two parts.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_15, "Synchronization.sql"));
      // Reached only if the script call does not throw. This single report matches
      // projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
