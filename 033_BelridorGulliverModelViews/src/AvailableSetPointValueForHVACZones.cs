namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Defines available setpoints for HVAC Zones present in a room
	/// </summary>
	public enum AvailableSetPointValueForHVACZones
	{
		/// <summary>
		/// Not Defined
		/// </summary>
		Unknown,

		/// <summary>
		/// no zones present
		/// </summary>
		None,

		/// <summary>
		/// only heat zone present
		/// </summary>
		HeatOnly,

		/// <summary>
		/// only cool zone present
		/// </summary>
		CoolOnly,

		/// <summary>
		/// cool and heat zones present
		/// </summary>
		Both
	};
}
