/*
 * Moves a project database to version 1.47.08. One embedded script is executed against the given
 * connection information, then one completed conversion step is reported.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_08
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_08 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_08.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_07To1_47_08 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The resource name is this version's prefix plus "Synchronization.sql"; the script
			// reports the step done only after it has run.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_08 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
