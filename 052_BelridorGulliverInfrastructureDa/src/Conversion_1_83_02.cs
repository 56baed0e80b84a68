/*
 * Runs one embedded script, Synchronization.sql from the UpgradeTo_1_83_02 folder, passing along
 * the conversion information. It then reports one finished step, which matches projectStepCount of
 * 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The script's full resource name is the prefix constant with "Synchronization.sql" appended.
	/// The prefix is what tells it apart from the same-named scripts of other releases.
	/// </summary>
	internal static class Conversion_1_83_02
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.83.02
		internal const string projectResourcePathPrefix_ConvertTo1_83_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_83_02.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.83.02
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The progress call is reached only if the script returns normally. A thrown exception
		/// leaves the step uncounted and passes straight to the caller.
		/// </summary>
		internal static void PerformProjectConversion1_83_01To1_83_02(IDBConversionInformation sqlConversionInformation)
		{
			#region This design data is added to enable users to show "RRX-7" devices in Keypadwiring QD

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_83_02 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
