/*
 * Runs the embedded Synchronization.sql found under the UpgradeTo_1_81_2 prefix with the given
 * conversion information. It then advances the progress counter once, which matches
 * projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The folder prefix is the only thing that tells this script apart from the other releases'
	/// Synchronization.sql. A slip in the constant would point the call at a different resource
	/// name.
	/// </summary>
	internal static class Conversion_1_81_2
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.81.2
		internal const string projectResourcePathPrefix_ConvertTo1_81_2 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_81_2.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.81.2
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// There is no error handling here. A script that throws leaves this release's single step
		/// unreported, because the progress call comes after it.
		/// </summary>
		internal static void PerformProjectConversion1_81_01To1_81_2(IDBConversionInformation sqlConversionInformation)
		{
			#region Send recipe count on project sync.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_81_2 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
