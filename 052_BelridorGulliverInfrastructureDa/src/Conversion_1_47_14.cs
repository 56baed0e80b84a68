/*
 * Moves a project database to version 1.47.14 by running one embedded update script and then
 * signalling one finished step to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_14
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_14 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_14.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_13To1_47_14 (IDBConversionInformation sqlConversionInformation) 
		 {
			// The full resource name is this prefix plus "Synchronization.sql". The step is
			// reported only after the script returns without throwing.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_14 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
