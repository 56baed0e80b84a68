/*
 * Upgrades a project database from 1.72.25 to 1.72.26 by running one embedded script and then
 * reporting one finished conversion step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_72_26
	{
		/// <summary>
		/// The trailing dot lets a file name such as Synchronization.sql be appended to form the
		/// full embedded resource name.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_72_26 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_26.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		/// <summary>
		/// Performs the project conversion 1.72.25 to 1.72.26
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_72_25To1_72_26(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_72_26 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			// This line is not reached if the script call throws, so progress is reported only
			// after the script has run.
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
