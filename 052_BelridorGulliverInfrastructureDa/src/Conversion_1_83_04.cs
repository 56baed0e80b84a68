/*
 * Runs one embedded script, the UpgradeTo_1_83_04 prefix joined with "Synchronization.sql", using
 * the conversion information passed in. It then reports one completed step, which matches
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Only the folder prefix sets this release's script apart, since Synchronization.sql is also
	/// the file name used by many other releases.
	/// </summary>
	internal static class Conversion_1_83_04
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.04
		internal const string projectResourcePathPrefix_ConvertTo1_83_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_04.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.04
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// There is no error handling here. An exception from the script skips the progress call,
		/// leaving the step unreported.
		/// </summary>
		internal static void PerformProjectConversion1_83_03To1_83_04(IDBConversionInformation sqlConversionInformation)
		{
			#region CCA AreaController recipe version is not maintained.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_04 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
