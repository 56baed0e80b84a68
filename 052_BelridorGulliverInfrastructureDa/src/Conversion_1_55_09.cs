/*
 * Converts from 1.55.08 to 1.55.09 by executing one named script resource and then reporting one
 * finished step to DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_09
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_09.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.09.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_08To1_55_09(IDBConversionInformation sqlConversionInformation)
    {
      // The dot-terminated prefix plus "Synchronization.sql" yields
      // "...UpgradeTo_1_55_09.ProjectUpdateScripts.Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_09, "Synchronization.sql"));
      // Follows the script call, so it is skipped if the script throws. One report is made,
      // matching projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
