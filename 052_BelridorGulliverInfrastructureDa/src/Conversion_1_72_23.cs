/*
 * Upgrades a project database from 1.72.22 to 1.72.23 by running one embedded script and then
 * reporting one finished conversion step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	using System;
	using System.Collections.Generic;

	internal static class Conversion_1_72_23
	{
		/// <summary>
		/// The trailing dot lets a file name such as Synchronization.sql be appended to form the
		/// full embedded resource name.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_72_23 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_23.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		/// <summary>
		/// Performs the project conversion 1.72.22 to 1.72.23
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_72_22To1_72_23(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_72_23 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			// This line is not reached if the script call throws, so progress is reported only
			// after the script has run.
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
