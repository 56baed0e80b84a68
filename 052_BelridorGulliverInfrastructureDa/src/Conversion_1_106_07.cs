/*
 * Moves a project database from 1.106.06 to 1.106.07 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_106_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_106_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_106_07.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_106_06To1_106_07(IDBConversionInformation sqlConversionInformation)
		{

			// If the script throws, control never reaches the completion report below, so the step
			// stays unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_106_07 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
