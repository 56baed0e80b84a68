/*
 * Upgrades a project database from 1.92.02 to 1.92.03 by running the embedded Synchronization
 * script with no parameters to substitute, then signalling one completed step.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_92_03
	{
		internal const string projectResourcePathPrefix_ConvertTo1_92_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_03.ProjectUpdateScripts.";

		/// <summary>
		/// One, equal to the number of progress signals sent by the method below.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_92_02To1_92_03(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_03.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
