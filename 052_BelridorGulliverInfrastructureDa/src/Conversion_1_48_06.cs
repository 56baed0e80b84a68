/*
 * Moves a project database to version 1.48.06. It executes one embedded SQL update script, then
 * tells DatabaseVersionManager that one step is finished.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_06
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_06 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_06.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_05To1_48_06 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The full resource name is this prefix plus "Synchronization.sql". The step is
			// reported only after the script runs without throwing.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_06 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
