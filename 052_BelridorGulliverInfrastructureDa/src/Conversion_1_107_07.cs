/*
 * Moves a project database from 1.107.06 to 1.107.07 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_107_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_07.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_06To1_107_07(IDBConversionInformation sqlConversionInformation)
		{

			// If the script throws, control never reaches the completion report below, so the step
			// stays unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_07 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
