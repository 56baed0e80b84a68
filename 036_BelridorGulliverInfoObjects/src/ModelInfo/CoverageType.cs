/*
 * Names the kinds of coverage area a device can have.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// CoverageType is used to store the coverage type 
    /// </summary>
	public enum CoverageType
	{
        /// <summary>
        /// The numbering starts at 1, so 0, which is the default value of this type, matches no
        /// member.
        /// </summary>
        OccupancyMajor = 1,
        OccupancyMinor,
        RFRange,
        OblaniaHubRange,
        OblaniaDeviceRange,
        LimelightGatewayRange,
        LimelightDeviceRange,
	    CCXHubRange,
	    CCXLampRange
	}
}
