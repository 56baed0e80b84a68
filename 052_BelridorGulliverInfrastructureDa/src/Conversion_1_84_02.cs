/*
 * Runs one embedded script, Synchronization.sql from the UpgradeTo_1_84_02 folder, with the given
 * conversion information. It then reports one finished step, which matches projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Only constants live here. The prefix ends in a dot so the file name can be added straight
	/// after it to form the resource name.
	/// </summary>
	internal static class Conversion_1_84_02
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.84.02
		internal const string projectResourcePathPrefix_ConvertTo1_84_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_02.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.84.02
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The script runs first and the progress call second. A thrown exception skips the call,
		/// leaving this release's single step uncounted.
		/// </summary>
		internal static void PerformProjectConversion1_84_01To1_84_02(IDBConversionInformation sqlConversionInformation)
		{
			#region Project Sync

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_02 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
