/*
 * Upgrades a project database from 1.73.18 to 1.73.19 by running one embedded script and then
 * reporting one finished conversion step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_73_19
	{
		/// <summary>
		/// The trailing dot lets a file name such as Synchronization.sql be appended to form the
		/// full embedded resource name.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_73_19 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_73_19.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		/// <summary>
		/// Reports its step only after the script returns, and projectStepCount must stay equal to
		/// the number of such reports.
		/// </summary>
		internal static void PerformProjectConversion1_73_18To1_73_19(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_73_19 + "Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
