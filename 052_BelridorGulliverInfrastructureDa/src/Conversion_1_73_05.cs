/*
 * Upgrades a project database from 1.73.04 to 1.73.05 by running one embedded script and then
 * reporting one finished conversion step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_73_05
	{
		/// <summary>
		/// The trailing dot lets a file name such as Synchronization.sql be appended to form the
		/// full embedded resource name.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_73_05 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_73_05.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		/// <summary>
		/// Performs the project conversion 1.73.04 to 1.73.05
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_73_04To1_73_05(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_05 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			// This line is not reached if the script call throws, so progress is reported only
			// after the script has run.
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
