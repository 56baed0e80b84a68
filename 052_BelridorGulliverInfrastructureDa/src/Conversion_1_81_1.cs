/*
 * Runs two embedded scripts in order, PersonalizationData.sql and then Synchronization.sql, both
 * under the UpgradeTo_1_81_1 folder prefix. It reports one finished step after each, two in all,
 * which matches projectStepCount.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Both script names hang off the one prefix constant. Synchronization.sql here therefore
	/// resolves to a different resource from the file of the same name used by other releases.
	/// </summary>
	internal static class Conversion_1_81_1
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.81.1
		internal const string projectResourcePathPrefix_ConvertTo1_81_1 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_81_1.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.81.1
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 2;

		#endregion

		/// <summary>
		/// The scripts run one after the other, and the second begins only after the first has
		/// returned. If PersonalizationData.sql throws, Synchronization.sql never runs and neither
		/// progress call is made.
		/// </summary>
		internal static void PerformProjectConversion1_81_00To1_81_1(IDBConversionInformation sqlConversionInformation)
		{
			#region  Add/Update Personalization data for existing Intellistudio packaged projects for Analytics

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_81_1 + "PersonalizationData.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion

			#region Send recipe count on project sync.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_81_1 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
