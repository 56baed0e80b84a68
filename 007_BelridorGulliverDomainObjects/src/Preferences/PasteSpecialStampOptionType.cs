using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents paste special options which are available for stamps.
	/// </summary>
	public enum PasteSpecialStampOptionType
	{   /// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// LinkConnection
		/// </summary>
		[I18NInformation(String_ID.IDS_DEVICES_AND_EQUIPMENTS)]
		LinkConnection = 1,
		/// <summary>
		/// Input Output Assigned
		/// </summary>
		[I18NInformation(String_ID.IDS_INPUT_OUTPUT_LINKED)]
		InputOutputAssigned = 2,
		/// <summary>
		/// It will paste device in place physically assigned zone fixture. If device has no zone information then it will not link but it will be paste in no physical zone
		/// </summary>
		[I18NInformation(String_ID.IDS_INPUT_OUTPUT_LINKED)]
		AutoZoneFixtures = 3,
		// members named by 047, written here; numbers not in the first commit
		DuplicateInSameArea = 4,
		IncrementName = 5,
		StampColor = 6
	}
}
