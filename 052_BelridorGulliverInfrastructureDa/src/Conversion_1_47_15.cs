/*
 * Moves a project database to version 1.47.15. It runs the embedded Synchronization.sql for this
 * version, then reports a single completed step for progress tracking.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_15
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_15 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_15.ProjectUpdateScripts.";

		/// <summary>
		/// Matches the one OnConversionStepCompletedInternal call below. Change both together if a
		/// script is added.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_14To1_47_15 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_15 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
