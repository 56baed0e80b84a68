/*
 * Converts from 1.55.02 to 1.55.03 by executing the Synchronization.sql resource for this version
 * and then reporting exactly one completed step to DatabaseVersionManager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_03
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_03.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.03.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_02To1_55_03(IDBConversionInformation sqlConversionInformation)
    {
      // The prefix for this version already ends in a dot, so appending the file name yields
      // "...UpgradeTo_1_55_03.ProjectUpdateScripts.Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_03, "Synchronization.sql"));
      // This is the only report in the method; if a script is ever added, projectStepCount and the
      // number of reports must be raised together.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
