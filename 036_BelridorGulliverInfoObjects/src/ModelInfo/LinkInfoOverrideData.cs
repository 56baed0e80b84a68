/*
 * Holds six optional upper limits for a link: devices, zones, DMX interfaces, wall controls,
 * occupancy/vacancy sensors and daylight sensors.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class LinkInfoOverrideData
{
	private uint? maximumNumberOfDeivces;

	private uint? maximumNumberOfZones;

	private uint? dmxInterfaceMaxLimit;

	private uint? wallControlsMaxLimit;

	private uint? occVacSensorsMaxLimit;

	private uint? daylightSensorsMaxLimit;

	public uint? MaximumNumberOfDeivces => maximumNumberOfDeivces;

	public uint? MaximumNumberOfZones => maximumNumberOfZones;

	public uint? DMXInterfaceMaxLimit => dmxInterfaceMaxLimit;

	public uint? WallControlsMaxLimit => wallControlsMaxLimit;

	public uint? OccVacSensorsMaxLimit => occVacSensorsMaxLimit;

	public uint? DaylightSensorsMaxLimit => daylightSensorsMaxLimit;

	/// <summary>
	/// Every value is set once here and exposed only through getters, so an instance never changes
	/// after construction. Passing null leaves a limit absent rather than setting it to zero.
	/// </summary>
	public LinkInfoOverrideData(uint? maximumNumberOfDeivces, uint? maximumNumberOfZones, uint? dmxInterfaceMaxLimit, uint? wallControlsMaxLimit, uint? occVacSensorsMaxLimit, uint? daylightSensorsMaxLimit)
	{
		this.maximumNumberOfDeivces = maximumNumberOfDeivces;
		this.maximumNumberOfZones = maximumNumberOfZones;
		this.dmxInterfaceMaxLimit = dmxInterfaceMaxLimit;
		this.wallControlsMaxLimit = wallControlsMaxLimit;
		this.occVacSensorsMaxLimit = occVacSensorsMaxLimit;
		this.daylightSensorsMaxLimit = daylightSensorsMaxLimit;
	}
}
