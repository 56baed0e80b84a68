/*
 * Kinds of assignment shown by the assignment page. Only Area and Zones carry an I18NInformation
 * string id, so only those two members have a localized name attached here.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// The different types of assignments used by the Assignment Page
	/// </summary>
	public enum AssignmentTypeEnum
	{
		Unknown,
		OccupancySensor,
		DaylightSensor,
		PicoIRSensor,
		Ballast,
		[I18NInformation(19760)] //Area
		Area,
		ZonesWithSwitchLegs,
		ThirdPartyHVACZones,
		ZonesForLink,
		ThirdPartySeeTempDevices,
		[I18NInformation(4272)] //Zones
		Zones,
		ZonesWithAssociatedSwitchLegs,
		BallastSensor,
		SensorsForSameInput,
		PalladiomThermostatControllers,
		MomentarySwitchSensor,
		PoEConnection,
		ZonesWithAssociatedLoads
	}
}
