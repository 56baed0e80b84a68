/*
 * Moves a project database to version 1.47.09 by running the version's embedded
 * Synchronization.sql script, followed by a single step-completed report.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_09
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_09 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_09.ProjectUpdateScripts.";
		
		/// <summary>
		/// One step, matching the one OnConversionStepCompletedInternal call, so progress totals
		/// add up across chained conversions.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_08To1_47_09 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_09 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
