/*
 * Moves a project database to version 1.48.04 in two counted steps. Synchronization.sql runs
 * first, then PostSync.sql, and each script is reported as done when it finishes.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_48_04
	{
		internal const string projectResourcePathPrefix_ConvertTo1_48_04 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_04.ProjectUpdateScripts.";

		/// <summary>
		/// Two steps, one per script. After Synchronization.sql, one of the two steps has been
		/// reported, which is half of this conversion.
		/// </summary>
		internal const int projectStepCount = 2;

		internal static void PerformProjectConversion1_48_03To1_48_04(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_04 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			// PostSync.sql runs only after Synchronization.sql has finished and been reported, so
			// it sees the database as the first script left it.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_48_04 + "PostSync.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
