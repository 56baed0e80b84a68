/*
 * Converts from 1.54.61 to 1.54.62 by running one named script resource through
 * ConversionUtilities and then reporting a single completed step to DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_54_62
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_54_62 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_62.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.54.62.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_54_61To1_54_62(IDBConversionInformation sqlConversionInformation)
    {
      // Because the prefix already ends with a dot, the result reads
      // "...UpgradeTo_1_54_62.ProjectUpdateScripts.Synchronization.sql" with no extra separator.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_54_62, "Synchronization.sql"));
      // If the script call throws, this line is skipped and no step is reported; one report here
      // equals projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
