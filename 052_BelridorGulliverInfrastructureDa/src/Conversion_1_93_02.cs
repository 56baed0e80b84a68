/*
 * Upgrades a project database from 1.93.01 to 1.93.02 by running the embedded Synchronization
 * script without substitution parameters, then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_93_02
	{
		internal const string projectResourcePathPrefix_ConvertTo1_93_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_02.ProjectUpdateScripts.";

		/// <summary>
		/// One, matching the single progress signal in the method below.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_93_01To1_93_02(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_02.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
