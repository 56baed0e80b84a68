/*
 * Moves a project database to version 1.47.18 by running the version's embedded
 * Synchronization.sql and then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_18
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_18 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_18.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_17To1_47_18 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The resource name is built from this version's prefix plus "Synchronization.sql".
			// The step is reported only after the script has run.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_18 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
