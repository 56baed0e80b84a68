/*
 * Runs three embedded scripts from the UpgradeTo_1_82_01 folder in a fixed order. They are
 * ProjectQuotationDetails.sql, then MigrateDataFromProjectTable.sql, then UpdateProjectTable.sql.
 * The method signals a finished step to the version manager after each one returns, so the
 * progress counter advances once per script.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	/// <summary>
	/// Every script name is built from the one prefix constant, for example the prefix plus
	/// "UpdateProjectTable.sql". Renaming or moving the script folder means changing only this
	/// constant.
	/// </summary>
	internal static class Conversion_1_82_01
	{
		#region Private Constants

		//####################################################################
		// Locations and names of project level upgrade files for Convert To 1.82.01
		internal const string projectResourcePathPrefix_ConvertTo1_82_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_82_01.ProjectUpdateScripts.";

		// Number of conversion steps required for the Upgrade To 1.82.01
		// Update this value as conversion steps are being added/removed.
		internal const int projectStepCount = 3;

		#endregion

		/// <summary>
		/// The order is fixed as written, and each script starts only after the one before it has
		/// returned. An exception from any script ends the method, so the scripts after it do not
		/// run and their progress calls are skipped. Keep the progress call directly after its
		/// script whenever steps are moved.
		/// </summary>
		internal static void PerformProjectConversion1_82_00To1_82_01(IDBConversionInformation sqlConversionInformation)
		{
			#region  Project table add "QuotationRules" column

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_01 + "ProjectQuotationDetails.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion

			#region  MigrateDataFromProjectTable_SP and UpdateProjectTable_SP stored procedures crated in PerformGenericConversion.

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_01 + "MigrateDataFromProjectTable.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion


			#region  Project table add "QuotationRules" column

			//Execute SQL step. This is preferred over executing commands directly using SQLProvider.
			ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_82_01 + "UpdateProjectTable.sql");

			//Update Progress status
			DatabaseVersionManager.OnConversionStepCompletedInternal();

			#endregion
		}
	}
}
