/*
 * Converts from 1.55.03 to 1.55.04 by running one script resource through ConversionUtilities,
 * then reporting one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_04
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_04.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;


    #endregion
    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.04.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_03To1_55_04(IDBConversionInformation sqlConversionInformation)
    {
      // The resource name is the dot-terminated UpgradeTo_1_55_04 project prefix followed by
      // "Synchronization.sql"; only the version segment differs from neighbouring versions.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_04, "Synchronization.sql"));
      // The report comes after the script and is skipped when the script call throws. Exactly one
      // report is made, matching projectStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
