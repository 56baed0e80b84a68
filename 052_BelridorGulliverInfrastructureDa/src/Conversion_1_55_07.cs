/*
 * Converts from 1.55.06 to 1.55.07 by executing the Synchronization.sql resource and then
 * reporting one completed conversion step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_07
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_07.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.07.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_06To1_55_07(IDBConversionInformation sqlConversionInformation)
    {
      // Appends "Synchronization.sql" to the dot-terminated UpgradeTo_1_55_07 project prefix,
      // giving the full resource name passed along with the conversion information.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_07, "Synchronization.sql"));
      // Runs only after a successful script call. Adding another script here would also require
      // another report and a higher projectStepCount.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
