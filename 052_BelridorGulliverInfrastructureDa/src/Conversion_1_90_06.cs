/*
 * Upgrades a project database from 1.90.05 to 1.90.06 by running two embedded scripts, TimeClock
 * then Synchronization, with no substitution parameters, and signalling one completed step after
 * each.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_90_06
	{
		internal const string projectResourcePathPrefix_ConvertTo1_90_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_06.ProjectUpdateScripts.";

		/// <summary>
		/// Two, one per progress signal below; each signal is sent only after its own script
		/// returns.
		/// </summary>
		internal const int projectStepCount = 2;

		internal static void PerformProjectConversion1_90_05To1_90_06(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_06.ProjectUpdateScripts.TimeClock.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_06.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
