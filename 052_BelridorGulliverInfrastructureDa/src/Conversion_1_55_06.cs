/*
 * Converts from 1.55.05 to 1.55.06 by executing one script resource for this version and then
 * reporting one step, always in that order.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_06
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_06.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.06.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_05To1_55_06(IDBConversionInformation sqlConversionInformation)
    {
      // The prefix for this version ends in "UpgradeTo_1_55_06.ProjectUpdateScripts.", so
      // concatenating the file name produces the full dotted resource name.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_06, "Synchronization.sql"));
      // If the script call throws, control never reaches this line. One report is made here, which
      // equals the declared projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
