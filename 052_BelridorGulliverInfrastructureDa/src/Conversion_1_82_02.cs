/*
 * Runs the embedded Synchronization.sql found under the UpgradeTo_1_82_02 prefix, passing along
 * the conversion information. It then reports one finished step, which matches projectStepCount of
 * 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// The full resource name is the prefix constant with "Synchronization.sql" appended. The
	/// prefix is what keeps it apart from the other releases' same-named scripts.
	/// </summary>
	internal static class Conversion_1_82_02
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.02
		internal const string projectResourcePathPrefix_ConvertTo1_82_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_02.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.02
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 1;

		#endregion

		/// <summary>
		/// The step is reported only once the script has run without throwing. There is no catch
		/// here, so a failure passes straight to the caller.
		/// </summary>
		internal static void PerformProjectConversion1_82_01To1_82_02(IDBConversionInformation sqlConversionInformation)
		{
			#region RecipeMetaDataChange

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_02 + "Synchronization.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
