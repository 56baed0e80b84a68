/*
 * Moves a project database to version 1.48.02 by running that version's embedded SQL script and
 * then reporting one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_02
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_02 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_02.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_01To1_48_02 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The script runs first and the completion report follows, so a script that throws
			// leaves the step uncounted.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_02 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
