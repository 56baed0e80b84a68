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
	    CCXLampRange,
	    // named by 020 (the floor plan), written here; numbers not in the first commit
	    CCXMajor = 10,
	    Coverage = 11,
	    Daylight = 12,
	    DaylightPerimeter = 13,
	    LightRange = 14,
	    LimelightLightRange = 15,
	    LimelightMajor = 16,
	    LimelightMinor = 17,
	    MainsLightRange = 18,
	    MainsSensorRange = 19,
	    Major = 20,
	    Minor = 21,
	    OblaniaLightRange = 22,
	    OblaniaMajor = 23,
	    OblaniaMinor = 24,
	    OblaniaNodeRange = 25,
	    Occupancy = 26,
	    RF = 27,
	    SceneCoverage = 28,
	}
}
