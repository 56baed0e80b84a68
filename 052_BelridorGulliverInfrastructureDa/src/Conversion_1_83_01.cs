/*
 * Runs three embedded scripts in order: PreSync.sql, Synchronization.sql and PostSync.sql. Before
 * the middle script, it runs a project query that returns a count. If that count is above zero, it
 * stores a translated warning, keyed by the release string, in the project conversion message
 * store. Progress advances after each script, three times in all, which matches projectStepCount.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// All three script names come from the one prefix constant, for example the prefix plus
	/// "PostSync.sql". This is the only class shown here that also reads data and writes a
	/// conversion message.
	/// </summary>
	internal static class Conversion_1_83_01
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.01
		internal const string projectResourcePathPrefix_ConvertTo1_83_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_01.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.01
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 3;

		#endregion

		/// <summary>
		/// The steps run strictly in sequence with no catch. If any script or the query throws, the
		/// rest are skipped and their progress calls are never made.
		/// </summary>
		internal static void PerformProjectConversion1_83_00To1_83_01(IDBConversionInformation sqlConversionInformation)
		{
			#region - Pre-sync script

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_01 + "PreSync.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion

			#region Finish copying non-persisted belridor entities

			// A new dictionary is made on each call, and it gets at most one entry. That means the
			// Add below cannot hit a duplicate key.
			Dictionary<string, object> conversionMessage = new Dictionary<string, object>();
			// The using block disposes the provider when the check ends, even if the query throws.
			// The count is read before Synchronization.sql runs, so it reflects the data as it
			// stood after PreSync.sql.
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("SEL_SWITCHLEGSTOUPDATEFORMRF2S6ELV"))
			{
				// Only a count above zero adds the warning. A count of zero, or a negative one,
				// adds no message, and the upgrade goes on either way.
				if (dbProvider.ExecuteInt32Scalar() > 0)
				{
					// The key is the release string "1.83.01". The value is the translated text
					// that the I18N reader returns for the given string key.
					conversionMessage.Add("1.83.01", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONVERSIONINFORMATION_UPGRADETO_1_83_01_MRF2_S6ELV_UPDATE, null));
					// The message is stored as a Warning in the shared project message store. It
					// is added only inside this branch, so a project with no matching rows gets no
					// warning.
					DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warning, conversionMessage);
				}
			}

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_01 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion

			#region - Post-sync script

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_01 + "PostSync.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
