/*
 * Runs the embedded Synchronization.sql found under the UpgradeTo_1_82_08 prefix, passing along
 * the conversion information. It then reports one completed step, which matches projectStepCount
 * of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The full resource name is built by joining the prefix with a bare file name. The prefix
	/// keeps this script apart from the other releases' files called Synchronization.sql.
	/// </summary>
	internal static class Conversion_1_82_08
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.08
		internal const string projectResourcePathPrefix_ConvertTo1_82_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_08.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.08
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The script runs before the progress call, so this step is reported only once the script
		/// has finished without throwing. There is no error handling in between.
		/// </summary>
		internal static void PerformProjectConversion1_82_07To1_82_08(IDBConversionInformation sqlConversionInformation)
		{
			#region Handling of MudrockAreaControllers and PlatinumAreaControllers repeaters not appearing in drags list

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_08 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
