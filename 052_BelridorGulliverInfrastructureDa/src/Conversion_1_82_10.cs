/*
 * Runs the embedded Synchronization.sql under the UpgradeTo_1_82_10 prefix, handing it the
 * conversion information. It then reports a single finished step, which matches projectStepCount
 * of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The resource is named by the prefix plus "Synchronization.sql". The prefix ends with a dot
	/// so the file name can be added straight after it.
	/// </summary>
	internal static class Conversion_1_82_10
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.10
		internal const string projectResourcePathPrefix_ConvertTo1_82_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_10.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.10
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call comes only after the script has returned. A failing script therefore
		/// leaves this release's one step unreported and ends the method.
		/// </summary>
		internal static void PerformProjectConversion1_82_09To1_82_10(IDBConversionInformation sqlConversionInformation)
		{
			#region Handling of StopScene Projects Indicators stopping at end of fading for the Add/Edit Scene

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_10 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
