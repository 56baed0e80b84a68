/*
 * Upgrades a project database from 1.90.04 to 1.90.05 by running the embedded Synchronization
 * script with no substitution parameters, then signalling its single completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_90_05
	{
		internal const string projectResourcePathPrefix_ConvertTo1_90_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_05.ProjectUpdateScripts.";

		/// <summary>
		/// One, matching the single progress signal in the method below.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_90_04To1_90_05(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_05.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
