/*
 * Moves the alerts database, not the project database, to version 1.47.10. It runs the script from
 * the AlertsUpdateScripts folder and reports one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_10
	{
		internal const string alertsResourcePathPrefix_ConvertTo1_47_10 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_10.AlertsUpdateScripts.";

		/// <summary>
		/// This is counted as an alerts step rather than a project step, and it matches the single
		/// completion report below.
		/// </summary>
		internal const int alertsStepCount = 1;

		internal static void PerformAlertsConversion1_47_09To1_47_10 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, alertsResourcePathPrefix_ConvertTo1_47_10 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
