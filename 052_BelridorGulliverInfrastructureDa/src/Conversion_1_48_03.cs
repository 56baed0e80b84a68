/*
 * Moves a project database to version 1.48.03. One embedded update script is run, then one
 * completed step is reported for progress tracking.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_03
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_03 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_03.ProjectUpdateScripts.";

		/// <summary>
		/// Matches the one completion report in the method, so counted and reported steps stay
		/// equal.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_02To1_48_03 (IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_03 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
