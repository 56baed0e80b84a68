/*
 * Clipboard content kinds. After None = 0 the values are implicit, from Area = 1 to Emitter = 14,
 * so member order sets the numbers.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// Defines the different types of clipboard formats
	/// </summary>
	public enum PasteTypes
	{
		None = 0,

		Area,

		DeviceLocation,

		Device,

		LineItem,

		Zone,

		SwitchLeg,

		ShadeGroup,

		ShadeZone,

		SwitchLegGroup,

		Floor,

		MixedChildObjects,

		AreaAndDevices,

		SmartLamp,

		Emitter,
		// members named by 047, written here; numbers not in the first commit
		CopyFixtureWithLoad = 17,
		Cut = 18,
		DuplicateSwitchLeg = 22,
		EmitterGroup = 23,
		Group = 24,
		PasteAssignedLocation = 25,
		Paste_LoadProperties = 27,
		PhaseSpecificDeviceLocation = 28,
		ShowDeviceNameExistWarningPopup = 30,
		ShowPasteAreaWarningPopup = 31,
		TaskColor = 32,
		TaskLightGroup = 33,
		Zonable = 34,
		// named by 047's line items (a cut or copy is in progress), written here; number not in the first commit
		IsCutCopy = 35
	}
}
