/*
 * Upgrades a project database from 1.91.06 to 1.91.07 by running the embedded Synchronization
 * script with an empty parameter list, then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_91_07
	{
		internal const string projectResourcePathPrefix_ConvertTo1_91_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_07.ProjectUpdateScripts.";

		/// <summary>
		/// One, matching the single progress signal sent after the script.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_91_06To1_91_07(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_07.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
