/*
 * Moves a project database from 1.107.02 to 1.107.03 by running one embedded synchronization
 * script, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_03
	{
		/// <summary>
		/// The full resource name is this prefix plus the script file name, and the trailing dot
		/// supplies the separator.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_107_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_03.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_02To1_107_03(IDBConversionInformation sqlConversionInformation)
		{

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_03 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
