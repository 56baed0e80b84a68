/*
 * Moves a project database from 1.107.05 to 1.107.06 by running one embedded script that updates
 * graphical objects, then reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_107_06
	{
		internal const string projectResourcePathPrefix_ConvertTo1_107_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_107_06.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_107_05To1_107_06(IDBConversionInformation sqlConversionInformation)
		{

			// This step runs UpdateGraphicalObjects.sql rather than Synchronization.sql, and it
			// reports completion only after that script returns.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_107_06 + "UpdateGraphicalObjects.sql");
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

	}
}
