/*
 * Runs one embedded script, Synchronization.sql from the UpgradeTo_1_82_03 folder, with the given
 * conversion information. It then advances the progress counter by one, in line with
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The class holds only constants and one static method. The prefix ends in a dot so that a
	/// bare file name can be added to it directly.
	/// </summary>
	internal static class Conversion_1_82_03
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.03
		internal const string projectResourcePathPrefix_ConvertTo1_82_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_03.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.03
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call follows the script, so if the script throws, this release's step is
		/// never counted and the exception leaves the method.
		/// </summary>
		internal static void PerformProjectConversion1_82_02To1_82_03(IDBConversionInformation sqlConversionInformation)
		{
			#region Project Sync

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_03 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
