/*
 * Converts from 1.55.23 to 1.55.24 by executing the Synchronization.sql resource for this version
 * and then reporting one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_24
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_24 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_24.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.24.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_23To1_55_24(IDBConversionInformation sqlConversionInformation)
    {
      // Concatenating the dot-terminated UpgradeTo_1_55_24 project prefix with the file name
      // produces the full resource name.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_24, "Synchronization.sql"));
      // Runs only after the script has returned. If a script is added, add a report here and raise
      // projectStepCount to match.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
