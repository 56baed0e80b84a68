/*
 * Answers yes/no questions about the open project database: whether emergency-mode switch legs on
 * a specific enclosure model exist, whether system time clocks exist, whether panels of one
 * enclosure type exist, and whether the cloud-sync preference holds a value. The count checks go
 * through CheckIfObjectExist, which reads a single scalar and converts it to bool, so any nonzero
 * count means true. The panel check first reads model ids from the model-info database and then
 * counts matching enclosures in the project database. Nothing is cached, so every property read
 * runs its queries again.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Logging;

#nullable disable
namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public class ProjectDatabaseHelper
{
	public static bool IsLegacyESNPresentInDatabase
	{
		get
		{
			// The batch first tests whether tblZonable has a ControllerID column. If it does,
			// switch legs reach their controller through tblZonable; if not, they reach it through
			// tblSwitchLeg.SwitchLegControllerID. Each branch runs its query through
			// sp_executesql, so the batch never compiles a reference to a column the schema lacks.
			return ProjectDatabaseHelper.CheckIfObjectExist("IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'tblZonable' AND COLUMN_NAME = 'ControllerID') BEGIN Declare @queryifControlIdexist nvarchar(1000) SET @queryifControlIdexist = ' SELECT COUNT(*) FROM tblSwitchLeg switchLeg JOIN tblZonable zonable ON switchLeg.SwitchLegID = zonable.ZonableID JOIN tblSwitchLegController controller ON zonable.ControllerID = controller.SwitchLegControllerID JOIN TBLLINKNODE parentNode1 ON controller.PARENTDEVICEID = parentNode1.PARENTDEVICEID JOIN TBLLINKNODE childNode ON parentNode1.LINKASSIGNEDTOID = childNode.LINKASSIGNEDTOID JOIN TBLENCLOSUREDEVICE enclosure ON childNode.PARENTDEVICEID = enclosure.ENCLOSUREDEVICEID WHERE enclosure.MODELINFOID = 530 AND childNode.ISLINKOWNER = 1 AND childNode.LINKTYPE IN (5, 10) AND switchLeg.EmergencyModeType IN (2, 3)' EXEC sp_executesql @queryifControlIdexist END ELSE BEGIN Declare @queryifControllerIDNotExist nvarchar(1000) SET @queryifControllerIDNotExist = ' SELECT count(*) From tblSwitchLeg switchleg Join tblSwitchLegController controller ON switchleg.SwitchLegControllerID = controller.SwitchLegControllerID JOIN TBLLINKNODE parentNode1 ON controller.PARENTDEVICEID = parentNode1.PARENTDEVICEID JOIN TBLLINKNODE childNode ON parentNode1.LINKASSIGNEDTOID = childNode.LINKASSIGNEDTOID JOIN TBLENCLOSUREDEVICE enclosure ON childNode.PARENTDEVICEID = enclosure.ENCLOSUREDEVICEID WHERE enclosure.ModelInfoID = 530 AND childNode.IsLinkOwner = 1 AND childNode.LinkType in (5,10) AND switchLeg.EmergencyModeType IN (2, 3)' EXEC sp_executesql @queryifControllerIDNotExist END ");
		}
	}

	/// <summary>
	/// A missing row, an empty value and a failed read all give false, because the helper returns
	/// an empty string in each of these cases.
	/// </summary>
	public static bool IsCloudSyncPreferencePresent => !string.IsNullOrEmpty(ProjectDatabaseHelper.GetCloudSyncEnabledPreferenceValue());

	public static bool IsDaliSchedulesPresent => ProjectDatabaseHelper.CheckIfObjectExist("select Count(*) from tblTimeClock where IsSystemTimeclock=1");

	public static bool IsPanelWithRpmModulePresent
	{
		get
		{
			 // Model ids come from the model-info database, not the project database. A null
			 // MODELINFOID would make .Value throw.
			 List<int> list = new List<int>();
			using (IDBProvider dBProvider = DataAccessManager.NewModelInfoSQLTextProvider("SELECT map.MODELINFOID FROM TBLENCLOSUREDEVICEINFOMODELINFOMAP map JOIN TBLENCLOSUREDEVICEINFO info ON map.ENCLOSUREDEVICEINFOID = info.ENCLOSUREDEVICEINFOID WHERE info.ENCLOSUREDEVICETYPEID = 4"))
			{
				var belridorDataReader = dBProvider.ExecuteReader();
				while (belridorDataReader.Read())
				{
					list.Add(belridorDataReader.GetInt32("MODELINFOID").Value);
				}
			}
			// Without this early return, an empty list would produce "IN ()", which is invalid
			// SQL.
			if (list.Count == 0)
			{
				return false;
			}
			// Ids 12 and 15, for example, become "IN (12,15)".
			string arg = string.Join(",", list);
			return ProjectDatabaseHelper.CheckIfObjectExist("SELECT COUNT(*) FROM tblEnclosureDevice WHERE ModelInfoID IN (" + arg + ")");
		}
	}

	private static bool CheckIfObjectExist(string sqlQuery)
	{
		bool result = false;
		using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider(GulliverConfiguration.Instance.ProjectDatabaseStorageType, CommandType.Text))
		{
			dBProvider.SetCommandText(sqlQuery);
			// A count of 0 gives false and a count of 3 gives true. A null scalar also gives
			// false. Exceptions are not caught here, so they reach the caller.
			result = Convert.ToBoolean(dBProvider.ExecuteScalar());
		}
		return result;
	}

	/// <summary>
	/// Only the first row is read. Any exception is logged and swallowed, so callers get an empty
	/// string instead of an error.
	/// </summary>
	private static string GetCloudSyncEnabledPreferenceValue()
	{
		string str = "PreferenceValue";
		string text = "select " + str + " from tblPreferences where PreferenceId = 909";
		string result = string.Empty;
		try
		{
			using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider(GulliverConfiguration.Instance.ProjectDatabaseStorageType, CommandType.Text))
			{
				dBProvider.SetCommandText(text);
				var belridorDataReader = dBProvider.ExecuteReader();
				if (belridorDataReader.Read())
				{
					result = belridorDataReader.GetString(str);
				}
			}
		}
		catch (Exception exception)
		{
			Log.LogError(exception, "Failed to read Preference: IsCloudSyncEnabled (ID: 909) using query: {SqlQuery}", new object[1] { text });
		}
		return result;
	}

	private static ILogger<ProjectDatabaseHelper> Log => BelridorLogging<ProjectDatabaseHelper>.Log;
}
