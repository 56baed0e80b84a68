/*
 * Moves a project database from 1.44.40 to 1.44.41 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_44_41
	{
		internal const string projectResourcePathPrefix_ConvertTo1_44_41 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_44_41.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_44_40To1_44_41(IDBConversionInformation sqlConversionInformation)
		{

			// If the script throws, control never reaches the completion report below, so the step
			// stays unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_41 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
