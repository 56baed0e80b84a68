/*
 * Runs the embedded Synchronization.sql from the UpgradeTo_1_82_06 folder, passing along the
 * conversion information. It then advances progress once, which matches projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The script's resource name is the prefix constant followed by "Synchronization.sql". The
	/// prefix's trailing dot separates the folder part from the file name.
	/// </summary>
	internal static class Conversion_1_82_06
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.06
		internal const string projectResourcePathPrefix_ConvertTo1_82_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_06.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.06
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The order matters for progress. The step is counted only after the script call returns,
		/// so an exception from the script leaves it unreported and ends the method.
		/// </summary>
		internal static void PerformProjectConversion1_82_05To1_82_06(IDBConversionInformation sqlConversionInformation)
		{
			#region Motors shared with repeater are dragged in project, the issue is due to invalid data, the issue is fixed via this conversion step

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_06 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
