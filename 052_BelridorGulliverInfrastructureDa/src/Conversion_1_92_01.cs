/*
 * Upgrades a project database from 1.92.00 to 1.92.01 by running DomainObjectQuoteProperties.sql
 * and then Synchronization.sql, both without substitution parameters, and signalling one completed
 * step after each.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_92_01
	{
		internal const string projectResourcePathPrefix_ConvertTo1_92_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_01.ProjectUpdateScripts.";

		/// <summary>
		/// Two, one per progress signal below; each signal follows its own script, so a script that
		/// throws never reports its step.
		/// </summary>
		internal const int projectStepCount = 2;

		internal static void PerformProjectConversion1_92_00To1_92_01(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_01.ProjectUpdateScripts.DomainObjectQuoteProperties.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_01.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
