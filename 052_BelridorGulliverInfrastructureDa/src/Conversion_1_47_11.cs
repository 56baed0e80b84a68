/*
 * Moves a project database to version 1.47.11 without running any script. The method only reports
 * its one conversion step as completed.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_11
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_11 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_11.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_10To1_47_11 (IDBConversionInformation sqlConversionInformation) 
		 {
			// This report is the whole step, so the count of one in projectStepCount is still met.
			DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
	}
}
