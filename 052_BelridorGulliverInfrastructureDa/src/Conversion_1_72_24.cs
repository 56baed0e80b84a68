/*
 * Upgrades a project database from 1.72.23 to 1.72.24 in two reported steps. PreSync.sql runs
 * first. A query then lists stale remote zone assignments, and each one becomes a line of one
 * localized conversion message. PostSync.sql runs last. The query sits between the two scripts, so
 * it reads the data as PreSync.sql left it and before PostSync.sql changes it.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using Belridor.Gulliver.Infrastructure.I18N;

	internal static class Conversion_1_72_24
	{
		internal const string projectResourcePathPrefix_ConvertTo1_72_24 =
			@"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_24.ProjectUpdateScripts.";

		/// <summary>
		/// Equals the two OnConversionStepCompletedInternal calls below, one after each script;
		/// change both together.
		/// </summary>
		internal const int projectStepCount = 2;

		/// <summary>
		/// Performs the project conversion 1.72.23 to 1.72.24
		/// </summary>
		/// <param name="sqlConversionInformation">Conversion Information to do the conversion</param>
		internal static void PerformProjectConversion1_72_23To1_72_24(IDBConversionInformation sqlConversionInformation)
		{
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_72_24 + "PreSync.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();
			//Bug 514838: Could Not Create Inactive Designs When There Is Remote Area.
			Dictionary<string, object> conversionMessageBindings = new Dictionary<string, object>();
			// Set by the first row read, and the only thing that decides whether a message is
			// stored.
			bool hasConvertedStaleRemoteAssignment = false;
			StringBuilder text = new StringBuilder();
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("upd_RemotelyAssignedZonesOnQSG"))
			{
				Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = provider.ExecuteReader();

				// The localized header is written before any row is read, so the text always
				// starts with it; with no rows the text is built and then discarded.
				text.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SHARED__Conversion_RemoteAssignment_Message, (CultureInfo)null));
				text.Append('\n');

				while (reader.Read())
				{
					hasConvertedStaleRemoteAssignment = true;
					text.AppendLine();
					string separator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GENERIC__Semicolon_Colon, (CultureInfo)null);
					string zoneName = reader.GetString("ZoneName");
					string floorAreaName = reader.GetString("FloorName");

					// The separator is added after the floor only when there is a floor, so an
					// empty FloorName leaves no leading separator.
					if (!string.IsNullOrEmpty(floorAreaName))
					{
						floorAreaName += separator;
					}
					// Example: FloorName F, AreaName A, DeviceName D and separator s give FsAsD;
					// an empty FloorName gives AsD.
					floorAreaName = floorAreaName + reader.GetString("AreaName") + separator + reader.GetString("DeviceName");

					string conversionMessageLine = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SHARED__Conversion_Staleremoteassignment_Formatstring, new object[] { zoneName, floorAreaName });

					text.Append(conversionMessageLine);
				}
			}
			if (hasConvertedStaleRemoteAssignment)
			{
				// The key is "0" from Convert.ToString with the invariant culture; the value is
				// the StringBuilder itself, not a string.
				conversionMessageBindings.Add(Convert.ToString(0, CultureInfo.InvariantCulture), text);
				DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.RemoteAssignmentConvertedInformation, conversionMessageBindings);
			}

			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_72_24 + "PostSync.sql", Array.Empty<KeyValuePair<string, object>>());

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}
	}
}
