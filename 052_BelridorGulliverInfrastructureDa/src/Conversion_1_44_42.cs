/*
 * Moves a project database from 1.44.41 to 1.44.42 in two separately reported steps: a
 * pre-synchronization script runs first, then the synchronization script.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_44_42
	{
		internal const string projectResourcePathPrefix_ConvertTo1_44_42 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_44_42.ProjectUpdateScripts.";

		internal const int projectStepCount = 2;

		internal static void PerformProjectConversion1_44_41To1_44_42(IDBConversionInformation sqlConversionInformation)
		{

			// PreSync.sql runs, and is reported as its own step, before Synchronization.sql
			// starts.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_42 + "PreSync.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			// This line is reached only if the first script did not throw, so a failure there
			// skips both the second script and its report.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_42 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
