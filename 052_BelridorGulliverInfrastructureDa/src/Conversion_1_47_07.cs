/*
 * Moves a project database to version 1.47.07 by running its embedded Synchronization.sql script
 * and then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_07 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_07.ProjectUpdateScripts.";
		
		/// <summary>
		/// Matches the single completion report in the method below, so the overall step total
		/// stays in line with what is reported.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_06To1_47_07 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_07 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
