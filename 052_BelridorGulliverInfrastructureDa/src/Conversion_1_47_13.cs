/*
 * Moves a project database to version 1.47.13. It executes the embedded Synchronization.sql script
 * for that version and then reports one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_13
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_13 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_13.ProjectUpdateScripts.";
		
		/// <summary>
		/// Equal to the one completion report in the method, so the number of steps counted matches
		/// the number reported.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_12To1_47_13 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_13 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
