/*
 * Upgrades a project database from 1.93.03 to 1.93.04 by running the embedded Synchronization
 * script with no parameters to substitute, then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_93_04
	{
		internal const string projectResourcePathPrefix_ConvertTo1_93_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_04.ProjectUpdateScripts.";

		/// <summary>
		/// One, matching the single progress signal sent after the script.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_93_03To1_93_04(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_04.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
