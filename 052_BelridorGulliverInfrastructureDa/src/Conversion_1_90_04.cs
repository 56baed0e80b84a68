/*
 * Upgrades a project database from schema 1.90.03 to 1.90.04 by running eight embedded SQL scripts
 * in a fixed order, one per table area. After each script returns it signals one completed
 * conversion step, so progress advances eight times. Every script gets an empty parameter list, so
 * nothing is substituted into its text. If a script call throws, the remaining scripts and their
 * progress signals do not run.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_90_04
	{
		/// <summary>
		/// Resource name prefix for this version's scripts; each resource name passed in the method
		/// below is this prefix followed by the script file name.
		/// </summary>
		internal const string projectResourcePathPrefix_ConvertTo1_90_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.";

		/// <summary>
		/// Equals the number of OnConversionStepCompletedInternal calls in
		/// PerformProjectConversion1_90_03To1_90_04, which is eight; adding or removing a
		/// script-and-signal pair without changing this value breaks that match.
		/// </summary>
		internal const int projectStepCount = 8;

		internal static void PerformProjectConversion1_90_03To1_90_04(IDBConversionInformation sqlConversionInformation)
		{
			// Each step is a script run followed at once by a progress signal, so a signal is only
			// ever sent for a script that has already finished.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.Area.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.ControlStationDevice.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.Enclosure.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.EnclosureDevice.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.ShadeGroup.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.ShadeSwitchLeg.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.SmartLamp.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_90_04.ProjectUpdateScripts.SwitchLeg.sql", Array.Empty<KeyValuePair<string, object>>());
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
