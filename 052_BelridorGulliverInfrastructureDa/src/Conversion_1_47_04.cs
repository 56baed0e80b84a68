/*
 * Moves a project database to version 1.47.04 by running one embedded SQL script, then telling the
 * version manager that the single conversion step is done.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_47_04
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_04 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_04.ProjectUpdateScripts.";
		
		/// <summary>
		/// Keep this equal to the number of OnConversionStepCompletedInternal calls below, which is
		/// one here, so the counted steps match the steps reported.
		/// </summary>
		internal const int projectStepCount = 1;
		
		internal static void PerformProjectConversion1_47_03To1_47_04 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_04 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
		
	}
}
