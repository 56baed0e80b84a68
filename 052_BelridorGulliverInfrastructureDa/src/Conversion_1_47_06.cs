/*
 * Moves a project database to version 1.47.06. It runs one embedded update script, then reports
 * one finished step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_06
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_06 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_06.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_05To1_47_06 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The script runs before the completion report, so if the script throws, this step is
			// never counted as done.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_06 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
