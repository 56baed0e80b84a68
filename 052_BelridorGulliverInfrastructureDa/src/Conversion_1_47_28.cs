/*
 * Moves a project database to version 1.47.28 by running one embedded update script and then
 * signalling one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_28
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_28 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_28.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_27To1_47_28 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The resource name is this prefix plus "Synchronization.sql". The step is counted
			// only after the script returns.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_28 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
