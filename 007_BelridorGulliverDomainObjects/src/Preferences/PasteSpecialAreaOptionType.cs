using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents paste special options for Area paste type
	/// </summary>
	public enum PasteSpecialAreaOptionType
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// LoadSchedule
		/// </summary>
		[I18NInformation(String_ID.IDS_LOAD_SCHEDULE)]
		LoadSchedule = 1,
		/// <summary>
		/// ShadesSchedule
		/// </summary>
		[I18NInformation(String_ID.IDS_SHADES_SCHEDULE)]
		ShadesSchedule = 2,
		/// <summary>
		/// Devices
		/// </summary>
		[I18NInformation(String_ID.IDS_DEVICES_AND_EQUIPMENTS)]
		DevicesAndEquipments = 3,
		/// <summary>
		/// Input Output Assigned
		/// </summary>
		[I18NInformation(String_ID.IDS_INPUT_OUTPUT_LINKED)]
		InputOutputAssigned = 4,
		/// <summary>
		/// Create New Area
		/// </summary>
		[I18NInformation(String_ID.IDS_CREATE_NEW_AREA)]
		CreateNewArea = 5,
		/// <summary>
		/// Line Item
		/// </summary>
		[I18NInformation(String_ID.IDS_LINE_ITEMS)]
		LineItems = 6,
		// members named by 047, written here; numbers not in the first commit
		AutoAssignPedestalControlsEnabled = 9,
		DuplicateEquationValues = 10,
		PerformPasteSpecialInsideArea = 11
	}
}
