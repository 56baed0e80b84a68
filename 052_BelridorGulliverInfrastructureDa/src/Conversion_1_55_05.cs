/*
 * Converts from 1.55.04 to 1.55.05 by executing a single named script resource and then signalling
 * one finished step to DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_05
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_05.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.05.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_04To1_55_05(IDBConversionInformation sqlConversionInformation)
    {
      // Appending "Synchronization.sql" to the prefix gives
      // "...UpgradeTo_1_55_05.ProjectUpdateScripts.Synchronization.sql"; the trailing dot of the
      // prefix provides the separator.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_05, "Synchronization.sql"));
      // Runs only once the script call has returned. This single report keeps the report count
      // equal to projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
