/*
 * Converts the alerts data from 1.55.07 to 1.55.08 by running one script resource from the
 * AlertsUpdateScripts folder and then reporting a single completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
  internal static class Conversion_1_55_08
  {
    #region Declarations

    /// <summary>
    /// The alerts resource path prefix, used when converting the alerts.
    /// </summary>
    internal const string alertsResourcePathPrefix_ConvertTo1_55_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_08.AlertsUpdateScripts.";

    /// <summary>
    /// The number of steps involved in alerts conversion.
    /// </summary>
    internal const int alertsStepCount = 1;

    #endregion

    #region Inernal Methods

    /// <summary>
    /// Performs the alerts level conversion to 1.55.08.
    /// </summary>
    /// <param name="sqlConversionInformation">The SQL conversion information.</param>
    internal static void PerformAlertsConversion1_55_07To1_55_08(IDBConversionInformation sqlConversionInformation)
    {
      // Unlike neighbouring versions, this prefix names "UpgradeTo_1_55_08.AlertsUpdateScripts.",
      // so the script is looked up there and not under ProjectUpdateScripts.
      ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, string.Concat(alertsResourcePathPrefix_ConvertTo1_55_08, "Synchronization.sql"));
      // Reached only if the script call returns normally. This single report matches
      // alertsStepCount of 1.
      DatabaseVersionManager.OnConversionStepCompletedInternal();
    }

    #endregion
  }
}
