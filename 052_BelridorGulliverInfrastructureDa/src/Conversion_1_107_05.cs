/*
 * Moves a project database from 1.107.04 to 1.107.05 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_05
	{
		/// <summary>
		/// The full resource name is this prefix plus the script file name, and the trailing dot
		/// supplies the separator.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_107_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_05.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_04To1_107_05(IDBConversionInformation sqlConversionInformation)
		{

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_05 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
