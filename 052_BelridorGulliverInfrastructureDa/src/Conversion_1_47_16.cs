/*
 * Moves a project database to version 1.47.16 by executing its embedded SQL update script and then
 * reporting one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_16
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_16 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_16.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_15To1_47_16 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The script runs first and the completion report second, so a failing script leaves
			// this step uncounted.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_16 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
