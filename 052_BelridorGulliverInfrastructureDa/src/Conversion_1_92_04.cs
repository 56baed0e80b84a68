/*
 * Upgrades a project database from 1.92.03 to 1.92.04 by running three embedded scripts in order:
 * Daylightable, Emitter and SwitchLeg. None of them gets substitution parameters, and each is
 * followed by one completed-step signal.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_92_04
	{
		internal const string projectResourcePathPrefix_ConvertTo1_92_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_04.ProjectUpdateScripts.";

		/// <summary>
		/// Three, matching the three progress signals below; adding a script with its own signal
		/// means raising this count.
		/// </summary>
		internal const int projectStepCount = 3;

		internal static void PerformProjectConversion1_92_03To1_92_04(IDBConversionInformation sqlConversionInformation)
		{
			// The call order fixes the run order, so Emitter.sql starts only after
			// Daylightable.sql has returned.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_04.ProjectUpdateScripts.Daylightable.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_04.ProjectUpdateScripts.Emitter.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_92_04.ProjectUpdateScripts.SwitchLeg.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
