/*
 * Upgrades a project database from 1.94.01 to 1.94.02 by running the Zone, Area and
 * SwitchLegController scripts in that order, with no substitution parameters. All three form one
 * step, and progress is signalled once, after the last script returns.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_94_02
	{
		internal const string projectResourcePathPrefix_ConvertTo1_94_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_02.ProjectUpdateScripts.";

		/// <summary>
		/// One, because the three scripts share a single progress signal; this count follows
		/// signals, not scripts.
		/// </summary>
		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_94_01To1_94_02(IDBConversionInformation sqlConversionInformation)
		{
			// No signal is sent between scripts, so an exception in any of the three leaves the
			// whole step unreported.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_02.ProjectUpdateScripts.Zone.sql", Array.Empty<KeyValuePair<string, object>>());
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_02.ProjectUpdateScripts.Area.sql", Array.Empty<KeyValuePair<string, object>>());
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_02.ProjectUpdateScripts.SwitchLegController.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
