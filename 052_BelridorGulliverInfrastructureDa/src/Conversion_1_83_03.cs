/*
 * Runs the embedded Synchronization.sql under the UpgradeTo_1_83_03 prefix with the given
 * conversion information. It then advances the progress counter once, in line with
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The class holds only constants. The prefix ends in a dot so that a bare file name can be
	/// added to it to form the resource name.
	/// </summary>
	internal static class Conversion_1_83_03
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.03
		internal const string projectResourcePathPrefix_ConvertTo1_83_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_03.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.03
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The script runs before progress is reported. If the script fails, the method ends and
		/// this release's step is never counted.
		/// </summary>
		internal static void PerformProjectConversion1_83_02To1_83_03(IDBConversionInformation sqlConversionInformation)
		{
			#region Scene Static & Proportionally Fade Assigning by Operation Properties.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_03 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
