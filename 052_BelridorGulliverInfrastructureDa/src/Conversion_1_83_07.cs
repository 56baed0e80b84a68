/*
 * Runs the embedded Synchronization.sql from the UpgradeTo_1_83_07 folder with the given
 * conversion information. It then reports one finished step, in line with projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Only constants live here. The prefix keeps this script apart from the other releases' files
	/// named Synchronization.sql, so the two must stay in step if the folder moves.
	/// </summary>
	internal static class Conversion_1_83_07
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.07
		internal const string projectResourcePathPrefix_ConvertTo1_83_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_07.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.07
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call follows the script. If the script throws, the step stays unreported
		/// and the exception goes to the caller.
		/// </summary>
		internal static void PerformProjectConversion1_83_06To1_83_07(IDBConversionInformation sqlConversionInformation)
		{
			#region Add ExteneralAssetCode Column Data Added to Projects

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_07 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
