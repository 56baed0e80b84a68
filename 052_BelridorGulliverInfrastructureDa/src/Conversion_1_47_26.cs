/*
 * Moves a project database to version 1.47.26 by executing one embedded SQL update script and then
 * reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	
	internal static class Conversion_1_47_26
	{
		internal const string projectResourcePathPrefix_ConvertTo1_47_26 =
			"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_47_26.ProjectUpdateScripts.";
		
		internal const int projectStepCount = 1;
		
		/// <summary>
		/// The method is named as starting from 1.47.25 and reports exactly one step, which matches
		/// projectStepCount.
		/// </summary>
		internal static void PerformProjectConversion1_47_25To1_47_26 (IDBConversionInformation sqlConversionInformation) 
		 {
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_47_26 + "Synchronization.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		 }
	}
}
