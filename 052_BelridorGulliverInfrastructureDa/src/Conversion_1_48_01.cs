/*
 * Moves a project database to version 1.48.01. It executes the embedded Synchronization.sql for
 * this version, then reports one finished step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_01
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_01 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_01.ProjectUpdateScripts.";
		
		/// <summary>
		/// Equal to the single OnConversionStepCompletedInternal call below, so overall progress
		/// totals stay in line.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_0To1_48_01 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_01 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
