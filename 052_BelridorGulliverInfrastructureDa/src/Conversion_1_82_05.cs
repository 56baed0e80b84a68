/*
 * Runs one embedded script, the UpgradeTo_1_82_05 prefix plus "Synchronization.sql", using the
 * conversion information passed in. It then signals one finished step, in line with
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Only constants live here. The folder prefix is the part that makes this release's
	/// Synchronization.sql a different resource from the others of that name.
	/// </summary>
	internal static class Conversion_1_82_05
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.05
		internal const string projectResourcePathPrefix_ConvertTo1_82_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_05.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.05
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// Nothing is caught here. If the script fails, its exception skips the progress call, so
		/// the step is never reported as done.
		/// </summary>
		internal static void PerformProjectConversion1_82_04To1_82_05(IDBConversionInformation sqlConversionInformation)
		{
			#region  CustomizedStagingGroup Column added project sync.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_05 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
