/*
 * Upgrades a project database from 1.94.00 to 1.94.01 by running the embedded Synchronization
 * script with an empty parameter list, then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_94_01
	{
		internal const string projectResourcePathPrefix_ConvertTo1_94_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_01.ProjectUpdateScripts.";

		/// <summary>
		/// One, equal to the number of progress signals sent by the method below.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_94_00To1_94_01(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_01.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
