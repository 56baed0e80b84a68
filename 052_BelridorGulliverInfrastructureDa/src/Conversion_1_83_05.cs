/*
 * Runs the embedded Synchronization.sql found under the UpgradeTo_1_83_05 prefix, handing it the
 * conversion information. It then signals one finished step, in line with projectStepCount of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The resource name is made by joining the prefix constant with "Synchronization.sql". The
	/// class keeps no other data.
	/// </summary>
	internal static class Conversion_1_83_05
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.05
		internal const string projectResourcePathPrefix_ConvertTo1_83_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_05.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.05
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// Progress is reported only after the script call returns, so a failing script leaves this
		/// step uncounted and ends the method.
		/// </summary>
		internal static void PerformProjectConversion1_83_04To1_83_05(IDBConversionInformation sqlConversionInformation)
		{
			#region AddAssemblyAssetCode_20231110

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_05 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
