/*
 * Moves a project database to version 1.47.27. It runs the version's embedded Synchronization.sql,
 * then reports one completed step to the version manager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_27
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_27 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_27.ProjectUpdateScripts.";

		/// <summary>
		/// One step, matching the single completion report below, so counted and reported steps
		/// agree.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_47_26To1_47_27(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_27 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
