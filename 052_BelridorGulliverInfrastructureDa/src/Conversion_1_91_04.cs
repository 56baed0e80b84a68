/*
 * Upgrades a project database from 1.91.03 to 1.91.04 by running the Synchronization script
 * through the variant that returns a flag. When the flag is true, a localized message is stored
 * under ElectricalSourcesNotMigratedOver, and one step is signalled either way.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_91_04
	{
		internal const string projectResourcePathPrefix_ConvertTo1_91_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_04.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_91_03To1_91_04(IDBConversionInformation sqlConversionInformation)
		{
			// A false result skips the message and goes straight to the progress signal.
			if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_91_04.ProjectUpdateScripts.Synchronization.sql", Array.Empty<KeyValuePair<string, object>>()))
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				// The single entry is keyed by the literal "1.19.04" and holds the localized text
				// as its value.
				dictionary.Add("1.19.04", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)35304, null));
				DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ElectricalSourcesNotMigratedOver, dictionary);
			}
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
