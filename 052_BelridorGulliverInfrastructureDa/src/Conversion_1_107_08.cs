/*
 * Moves a project database from 1.107.07 to 1.107.08 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_08
	{
		/// <summary>
		/// The full resource name is this prefix plus the script file name, and the trailing dot
		/// supplies the separator.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_107_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_08.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_07To1_107_08(IDBConversionInformation sqlConversionInformation)
		{

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_08 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
