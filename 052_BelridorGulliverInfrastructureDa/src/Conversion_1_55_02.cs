/*
 * Converts from 1.55.01 to 1.55.02 by executing a single named script resource and reporting one
 * finished step. The step report always follows the script call.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_02
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_02.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.02.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_01To1_55_02(IDBConversionInformation sqlConversionInformation)
    {
      // Appends "Synchronization.sql" to the prefix ending in
      // "UpgradeTo_1_55_02.ProjectUpdateScripts.", giving one dotted resource name.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_02, "Synchronization.sql"));
      // This runs only after the script call has returned, so a failing script leaves the step
      // unreported; the single report matches projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
