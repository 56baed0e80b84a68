/*
 * Upgrades a project database from 1.93.00 to 1.93.01 by running the Synchronization script with
 * two localized names substituted into it, then signalling one completed step.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	internal static class Conversion_1_93_01
	{
		internal const string projectResourcePathPrefix_ConvertTo1_93_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_01.ProjectUpdateScripts.";

		internal const int projectStepCount = 1;

		internal static void PerformProjectConversion1_93_00To1_93_01(IDBConversionInformation sqlConversionInformation)
		{
			IBelridorI18NReaderInstance i18NReader = BelridorI18NReader.GetReader().GetInstance();
			// The reader's strings for the two keys fill @FunctionTestName and @DurationTestName.
			// A null string falls back to empty text, so the script never receives null for
			// either.
			KeyValuePair<string, object>[] parametersToReplace = new KeyValuePair<string, object>[2]
			{
				new KeyValuePair<string, object>("@FunctionTestName", i18NReader.GetString((I18NStringKey)11584, null) ?? ""),
				new KeyValuePair<string, object>("@DurationTestName", i18NReader.GetString((I18NStringKey)11585, null) ?? "")
			};
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_93_01.ProjectUpdateScripts.Synchronization.sql", parametersToReplace);
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
