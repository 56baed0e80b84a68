/*
 * Moves a project database to version 1.47.21 by running the embedded Synchronization.sql for that
 * version and reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_21
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_21 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_21.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_20To1_47_21 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The full resource name is this prefix plus "Synchronization.sql". The completion
			// report follows only if the script does not throw.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_21 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
