/*
 * Moves a project database from 1.44.114 to 1.44.115 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_44_115
	{
		internal const string projectResourcePathPrefix_ConvertTo1_44_115 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_44_115.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_44_114To1_44_115(IDBConversionInformation sqlConversionInformation)
		{

			// If the script throws, control never reaches the completion report below, so the step
			// stays unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_115 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
