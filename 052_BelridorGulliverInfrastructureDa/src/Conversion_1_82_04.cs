/*
 * Runs the embedded Synchronization.sql under the UpgradeTo_1_82_04 prefix, handing it the
 * conversion information. It then reports one completed step, which matches projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The script is found by joining the prefix with "Synchronization.sql". If the prefix is
	/// changed, a resource name for another release could be reached by mistake, since several
	/// releases share that file name.
	/// </summary>
	internal static class Conversion_1_82_04
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.04
		internal const string projectResourcePathPrefix_ConvertTo1_82_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_04.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.04
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The script runs first and progress is reported second. A script that throws therefore
		/// leaves this step uncounted and ends the method with no further work.
		/// </summary>
		internal static void PerformProjectConversion1_82_03To1_82_04(IDBConversionInformation sqlConversionInformation)
		{
			#region  All 32bit recipes are mixed in project causing crash during macro computation for mixed recipes, this issue is fixed via this conversion script

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_04 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
