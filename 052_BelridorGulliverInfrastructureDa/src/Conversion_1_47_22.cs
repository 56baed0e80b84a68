/*
 * Moves a project database to version 1.47.22. It executes one embedded SQL script, then tells
 * DatabaseVersionManager that the step is done.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_22
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_22 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_22.ProjectUpdateScripts.";
		
		/// <summary>
		/// One step, equal to the single OnConversionStepCompletedInternal call below, so reported
		/// progress can reach its total.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_21To1_47_22 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_22 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
