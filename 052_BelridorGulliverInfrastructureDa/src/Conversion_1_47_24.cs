/*
 * Moves a project database to version 1.47.24. It runs the embedded Synchronization.sql script and
 * then reports a single completed step for progress tracking.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	
	internal static class Conversion_1_47_24
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_24 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_24.ProjectUpdateScripts.";
		
		/// <summary>
		/// Matches the one completion report below. Keep the two equal if the step changes.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_23To1_47_24 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_24 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
