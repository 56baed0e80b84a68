/*
 * Moves a project database from 1.44.38 to 1.44.39 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_44_39
	{
		internal const string projectResourcePathPrefix_ConvertTo1_44_39 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_44_39.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_44_38To1_44_39(IDBConversionInformation sqlConversionInformation)
		{

			// The completion report comes only after the script returns, so a throwing script
			// leaves the step unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_39 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
