/*
 * Moves a project database from 1.46.04 to 1.46.05 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_46_05
	{
		internal const string projectResourcePathPrefix_ConvertTo1_46_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_46_05.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_46_04To1_46_05(IDBConversionInformation sqlConversionInformation)
		{

			// If the script throws, control never reaches the completion report below, so the step
			// stays unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_46_05 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
