/*
 * Runs one embedded script, Synchronization.sql from the UpgradeTo_1_81_04 script folder, passing
 * along the conversion information. It then reports a single finished step, which matches
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The prefix is joined with the file name, giving the prefix followed by
	/// "Synchronization.sql". That keeps this release's script apart from files of the same name
	/// under other releases.
	/// </summary>
	internal static class Conversion_1_81_04
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.81.04
		internal const string projectResourcePathPrefix_ConvertTo1_81_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_81_04.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.81.04
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call comes after the script, so this step counts as done only once the
		/// script has returned without throwing.
		/// </summary>
		internal static void PerformProjectConversion1_81_03To1_81_04(IDBConversionInformation sqlConversionInformation)
		{
			#region Send recipe count on project sync.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_81_04 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
