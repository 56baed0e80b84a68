/*
 * Runs one embedded script, Synchronization.sql under the UpgradeTo_1_82_07 prefix, with the given
 * conversion information. It then reports one finished step, in line with projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The class keeps no state between calls. The prefix and the step count are its only data, and
	/// both are compile-time constants.
	/// </summary>
	internal static class Conversion_1_82_07
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.07
		internal const string projectResourcePathPrefix_ConvertTo1_82_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_07.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.07
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call depends on the script returning normally. A thrown exception skips it,
		/// so the step stays uncounted and the exception goes to the caller.
		/// </summary>
		internal static void PerformProjectConversion1_82_06To1_82_07(IDBConversionInformation sqlConversionInformation)
		{
			#region Handling of empty column while the project converts 

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_07 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
