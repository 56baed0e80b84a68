/*
 * Moves a project database to version 1.48.07 by running the version's embedded update script and
 * then reporting one completed conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_07 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_07.ProjectUpdateScripts.";
		
		/// <summary>
		/// Equal to the one OnConversionStepCompletedInternal call below. Keep the two in step if
		/// scripts are added.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_48_06To1_48_07 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_07 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
	}
}
