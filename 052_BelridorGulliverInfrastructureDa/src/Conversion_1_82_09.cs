/*
 * Runs one embedded script, the UpgradeTo_1_82_09 prefix joined with "Synchronization.sql", using
 * the conversion information passed in. It then advances progress by one, in line with
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Only constants live here. Changing the folder prefix changes which resource the single call
	/// below reads, because the file name alone is shared by many releases.
	/// </summary>
	internal static class Conversion_1_82_09
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.09
		internal const string projectResourcePathPrefix_ConvertTo1_82_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_09.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.09
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// If the script throws, the method ends before its progress call, so the step is never
		/// counted as done. The exception is left for the caller to handle.
		/// </summary>
		internal static void PerformProjectConversion1_82_08To1_82_09(IDBConversionInformation sqlConversionInformation)
		{
			#region Handling of Multiple AnsibusAdapter repeaters dragged in project.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_09 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
