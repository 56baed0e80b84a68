/*
 * Upgrades a project database from 1.73.10 to 1.73.11 by running Synchronization.sql and then
 * DeleteObjectByObject.sql, and reports a single step once both have finished.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_73_11
	{
		internal const string projectResourcePathPrefix_ConvertTo1_73_11 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_73_11.ProjectUpdateScripts.";

		/// <summary>
		/// Stays 1 because both scripts share the one OnConversionStepCompletedInternal call below.
		/// </summary>
		internal const int projectStepCount = 1;

		/// <summary>
		/// Performs the project conversion 1.73.10 to 1.73.11
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_73_10To1_73_11(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_11 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			// Runs second, after Synchronization.sql has finished; if either script throws, no
			// step is reported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_11 + "DeleteObjectByObject.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
