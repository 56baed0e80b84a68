/*
 * Converts from 1.55.09 to 1.55.10 by running a single script resource through ConversionUtilities
 * and reporting one completed step afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_10
  {
    #region Declarations

    /// <summary>
    /// The project resource path prefix, used when converting the project.
    /// </summary>
    internal const string projectResourcePathPrefix_ConvertTo1_55_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_10.ProjectUpdateScripts.";

    /// <summary>
    /// The number of steps involved in project conversion.
    /// </summary>
    internal const int projectStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the project level conversion to 1.55.10.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformProjectConversion1_55_09To1_55_10(IDBConversionInformation sqlConversionInformation)
    {
      // The resource name is the UpgradeTo_1_55_10 project prefix, which ends in a dot, followed
      // by "Synchronization.sql".
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(projectResourcePathPrefix_ConvertTo1_55_10, "Synchronization.sql"));
      // This is the method's only step report; projectStepCount must be kept equal to the number
      // of reports if scripts are added.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
