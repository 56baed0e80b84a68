/*
 * Moves a project database to version 1.47.23 by running that version's embedded update script and
 * then reporting one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_23
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_23 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_23.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_22To1_47_23 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The script runs before the step report, so a script failure stops this step before
			// it is counted.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_23 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
