/*
 * Moves a project database to version 1.47.17. One embedded script is run through
 * ConversionUtilities, then the version manager is told that one step has finished.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_17
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_17 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_17.ProjectUpdateScripts.";

		/// <summary>
		/// One step, which matches the single completion report below, so the counted and reported
		/// steps stay equal.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_16To1_47_17 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_17 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
