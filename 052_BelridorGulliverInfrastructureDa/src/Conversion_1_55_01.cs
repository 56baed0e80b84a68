/*
 * Converts from 1.55.00 to 1.55.01 by executing the Synchronization.sql resource under the
 * UpgradeTo_1_55_01 prefix, then telling DatabaseVersionManager that one conversion step has
 * finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_01
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_01.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.01.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_00To1_55_01(IDBConversionInformation sqlConversionInformation)
    {
      // The resource name is built by appending the file name to the dot-terminated prefix, so any
      // further script for this version would share the prefix.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_01, "Synchronization.sql"));
      // This is the only step report, which keeps the report count equal to projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
