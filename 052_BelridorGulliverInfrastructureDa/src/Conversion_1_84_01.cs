/*
 * Runs the embedded Synchronization.sql under the UpgradeTo_1_84_01 prefix, passing along the
 * conversion information. It then advances progress once, in line with projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The full resource name is the prefix followed by "Synchronization.sql". The prefix is the
	/// only part that differs from the scripts of the same name in other releases.
	/// </summary>
	internal static class Conversion_1_84_01
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.84.01
		internal const string projectResourcePathPrefix_ConvertTo1_84_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_01.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.84.01
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The step is reported only after the script returns normally. An exception ends the
		/// method before the progress call.
		/// </summary>
		internal static void PerformProjectConversion1_84_00To1_84_01(IDBConversionInformation sqlConversionInformation)
		{
			#region Project Sync

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_01 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
