/*
 * Moves a project database from 1.46.11 to 1.46.12 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_46_12
	{
		internal const string projectResourcePathPrefix_ConvertTo1_46_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_46_12.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_46_11To1_46_12(IDBConversionInformation sqlConversionInformation)
		{

			// The completion report comes only after the script returns, so a throwing script
			// leaves the step unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_46_12 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
