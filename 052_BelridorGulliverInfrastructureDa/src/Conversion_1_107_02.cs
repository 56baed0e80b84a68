/*
 * Moves a project database from 1.107.01 to 1.107.02 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_02
	{
		internal const string projectResourcePathPrefix_ConvertTo1_107_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_02.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_01To1_107_02(IDBConversionInformation sqlConversionInformation)
		{

			// The completion report comes only after the script returns, so a throwing script
			// leaves the step unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_02 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
