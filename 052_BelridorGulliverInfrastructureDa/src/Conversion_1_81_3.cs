/*
 * Runs one embedded script, the prefix for UpgradeTo_1_81_3 joined with "Synchronization.sql", and
 * passes along the conversion information. Afterwards it reports one completed step, in line with
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The class keeps only constants. The prefix, with its trailing dot, has a bare file name
	/// added to it to form the full resource name.
	/// </summary>
	internal static class Conversion_1_81_3
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.81.3
		internal const string projectResourcePathPrefix_ConvertTo1_81_3 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_81_3.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.81.3
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// Progress is reported only after the script call returns. An exception from the script
		/// therefore leaves the step uncounted and ends the method.
		/// </summary>
		internal static void PerformProjectConversion1_81_02To1_81_3(IDBConversionInformation sqlConversionInformation)
		{
			#region Project table add "ProjectSyncEnabled" column

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_81_3 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
