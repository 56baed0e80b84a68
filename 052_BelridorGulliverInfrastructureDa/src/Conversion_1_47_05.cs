/*
 * Moves a project database to version 1.47.05. It runs the Synchronization.sql script embedded for
 * that version, then reports one completed conversion step for progress tracking.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_05
	{
		/// <summary>
		/// Adding "Synchronization.sql" to this prefix gives the full name of the embedded
		/// resource, "...UpgradeTo_1_47_05.ProjectUpdateScripts.Synchronization.sql".
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_47_05 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_05.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_04To1_47_05 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_05 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
