namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// This enum is to identify the warm dim group curve
	/// </summary>
	public enum WarmDimCurveGroupType
	{
		/// <summary>
		/// This enum represents no curve selected
		/// </summary>
		Unknown,

		/// <summary>
		/// This enum represents for oblania led warm dim curve
		/// </summary>
		Oblania,

		/// <summary>
		/// This enum represents for LumarisSoftWhite led warm dim curve
		/// </summary>
		LumarisSoftWhite,

		/// <summary>
		/// This enum represents for LumarisDaylight led warm dim curve
		/// </summary>
		LumarisDaylight,

		/// <summary>
		/// This enum represents for Rania led warm dim curve
		/// </summary>
		Rania,

		/// <summary>
		/// This enum represents for LumarisRGBTW led warm dim curve
		/// </summary>
		LumarisRGBTW,

		/// <summary>
		/// This enum represents for RObin Bulb led warm dim curve
		/// </summary>
		RobinBulb,
		// members named by 007, written here; numbers not in the first commit
		None
	}
}
