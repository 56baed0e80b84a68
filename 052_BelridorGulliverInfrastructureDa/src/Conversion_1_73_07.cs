/*
 * Upgrades a project database from 1.73.06 to 1.73.07 by running FixtureCount.sql and then
 * Synchronization.sql, reporting a finished step after each script.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_73_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_73_07 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_73_07.ProjectUpdateScripts.";

		/// <summary>
		/// Two, matching the two OnConversionStepCompletedInternal calls below; adding or removing
		/// a script means changing this value too.
		/// </summary>
		internal const int projectStepCount = 2;
		/// <summary>
		/// Performs the project conversion 1.73.06 to 1.73.07
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_73_06To1_73_07(IDBConversionInformation sqlConversionInformation)
		{
			//Need to do 1st because it can fail for versions prior to 1.73.07
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_07 + "FixtureCount.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();

			// Runs only if FixtureCount.sql did not throw, because an exception ends the method
			// before this line.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_07 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
