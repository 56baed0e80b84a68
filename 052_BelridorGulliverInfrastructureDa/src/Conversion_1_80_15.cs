/*
 * Runs three embedded SQL scripts in a fixed order, PersonalizationData.sql, then
 * ControlStationDevice.sql, then DeleteObjectByObject.sql, handing each the same conversion
 * information. The version manager's step counter advances after each script returns, three times
 * in all, which matches projectStepCount.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Holds no state of its own. The prefix constant names the script folder, so every call joins
	/// it with a bare file name, for example the prefix plus "DeleteObjectByObject.sql".
	/// </summary>
	internal static class Conversion_1_80_15
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.80.15
		internal const string projectResourcePathPrefix_ConvertTo1_80_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_80_15.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.80.15
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 3;

		#endregion

		/// <summary>
		/// Nothing here catches errors, so a script that throws stops the method at once. The later
		/// scripts are then not run and their progress calls are never made. If you add or remove a
		/// step, keep one progress call after each script and change projectStepCount to match.
		/// </summary>
		internal static void PerformProjectConversion1_80_14To1_80_15(IDBConversionInformation sqlConversionInformation)
		{
			#region  Add/Update Personalization data for existing Intellistudio packaged projects for Analytics

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_80_15 + "PersonalizationData.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion

			#region Add ControlStation device info in project table

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_80_15 + "ControlStationDevice.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion			

			#region Modify DeleteObjectByObject procedure to fix the issue related to ROSManagedDevice and device is deleted from ROSManaged device

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_80_15 + "DeleteObjectByObject.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
