/*
 * Moves a project database to version 1.47.20. It runs one embedded update script, then reports
 * one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_20
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_20 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_20.ProjectUpdateScripts.";

		/// <summary>
		/// Matches the single completion report in the method, so overall progress totals stay
		/// consistent.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_19To1_47_20 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_20 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
