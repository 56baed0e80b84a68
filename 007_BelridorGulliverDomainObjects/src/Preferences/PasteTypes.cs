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
	}
}
