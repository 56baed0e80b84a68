/*
 * Runs one embedded script, Synchronization.sql under the UpgradeTo_1_83_06 prefix, passing along
 * the conversion information. It then advances progress by one, which matches projectStepCount of
 * 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The prefix, with its trailing dot, names this release's script folder. Any file name added
	/// to it resolves only within that folder's resource names.
	/// </summary>
	internal static class Conversion_1_83_06
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.06
		internal const string projectResourcePathPrefix_ConvertTo1_83_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_06.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.06
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The script must return without throwing before the step is counted. An exception ends
		/// the method with the progress call skipped.
		/// </summary>
		internal static void PerformProjectConversion1_83_05To1_83_06(IDBConversionInformation sqlConversionInformation)
		{
			#region ExteneralAssetCode Column Addition to Project Table

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_06 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
