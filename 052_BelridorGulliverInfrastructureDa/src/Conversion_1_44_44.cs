/*
 * Moves a project database from 1.44.43 to 1.44.44 by running one embedded synchronization script,
 * then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_44_44
	{
		/// <summary>
		/// The full resource name is this prefix plus the script file name, and the trailing dot
		/// supplies the separator.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_44_44 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_44_44.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_44_43To1_44_44(IDBConversionInformation sqlConversionInformation)
		{

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_44_44 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
