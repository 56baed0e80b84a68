/*
 * Moves a project database to version 1.47.19 in two counted steps: first a check for wrongly set
 * up panels, then the embedded synchronization script.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_19
	{
		private const string projectResourcePathPrefix_ConvertTo1_47_19 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_19.ProjectUpdateScripts.";

		/// <summary>
		/// Two steps, one for the panel check and one for the script, matching the two completion
		/// reports below.
		/// </summary>
		internal const int projectStepCount = 2;

		internal static void PerformProjectConversion1_47_18To1_47_19(IDBConversionInformation sqlConversionInformation)
		{
			// The check comes first and is reported on its own. If it throws, neither completion
			// report is made and the script does not run.
			ConversionCommon.ShowExceptionMessageForWrongCCPPanels(sqlConversionInformation);
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_19 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

    }
}
