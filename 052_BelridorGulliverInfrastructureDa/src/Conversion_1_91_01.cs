/*
 * Upgrades a project database from 1.91.00 to 1.91.01 by running the embedded Synchronization
 * script without substitution parameters and then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_91_01
	{
		internal const string projectResourcePathPrefix_ConvertTo1_91_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_01.ProjectUpdateScripts.";

		/// <summary>
		/// One, matching the single progress signal in the method below.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_91_00To1_91_01(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_01.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
