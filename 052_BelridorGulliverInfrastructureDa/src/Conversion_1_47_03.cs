/*
 * Moves a project database from 1.47.02 to 1.47.03 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_03
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_03.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_47_02To1_47_03(IDBConversionInformation sqlConversionInformation)
		{

			// The completion report comes only after the script returns, so a throwing script
			// leaves the step unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_03 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
