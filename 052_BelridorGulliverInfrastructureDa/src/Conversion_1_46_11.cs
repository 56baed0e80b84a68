/*
 * Moves a project database from 1.46.10 to 1.46.11 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_46_11
	{
		/// <summary>
		/// The full resource name is this prefix plus the script file name, and the trailing dot
		/// supplies the separator.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_46_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_46_11.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_46_10To1_46_11(IDBConversionInformation sqlConversionInformation)
		{

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_46_11 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
