/*
 * Runs one embedded script, the UpgradeTo_1_83_08 prefix plus "Synchronization.sql", using the
 * conversion information passed in. It then reports one completed step, which matches
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The class holds no state. Its prefix constant is joined with a bare file name to reach the
	/// script for this release.
	/// </summary>
	internal static class Conversion_1_83_08
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.08
		internal const string projectResourcePathPrefix_ConvertTo1_83_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_08.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.08
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// Nothing is caught here. A failing script skips the progress call, so this step is never
		/// counted as done.
		/// </summary>
		internal static void PerformProjectConversion1_83_07To1_83_08(IDBConversionInformation sqlConversionInformation)
		{
			#region Added_WackWallstation_pz1_To_Drags_list

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_08 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
