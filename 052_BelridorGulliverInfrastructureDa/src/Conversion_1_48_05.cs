/*
 * Moves a project database to version 1.48.05 by running its embedded Synchronization.sql script
 * and then reporting one completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_05
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_05 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_05.ProjectUpdateScripts.";
		
		/// <summary>
		/// One step, matching the single completion report below, so overall progress counts stay
		/// consistent.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_04To1_48_05 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_05 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
	}
}
