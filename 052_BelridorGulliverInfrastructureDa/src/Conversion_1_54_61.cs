/*
 * Converts from 1.54.60 to 1.54.61 by passing the conversion information and one resource name to
 * ConversionUtilities.ExecuteResourceAsScript, then reporting one finished step to
 * DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_54_61
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_54_61 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_61.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.54.61.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_54_60To1_54_61(IDBConversionInformation sqlConversionInformation)
    {
      // The prefix ends in a dot, so appending the file name gives the full name
      // "...UpgradeTo_1_54_61.ProjectUpdateScripts.Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_54_61, "Synchronization.sql"));
      // Reached only if the script call returns without throwing; this single report matches
      // projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
