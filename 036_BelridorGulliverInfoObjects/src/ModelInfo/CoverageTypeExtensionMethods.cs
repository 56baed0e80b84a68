/*
 * Groups coverage kinds: OccupancyMajor and OccupancyMinor count as occupancy coverage, only
 * RFRange counts as RF range coverage, and other values match neither.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class CoverageTypeExtensionMethods
    {
        public static bool IsOccupancyCoverage(this CoverageType coverageType)
        {
            return coverageType == CoverageType.OccupancyMajor || coverageType == CoverageType.OccupancyMinor;
        }

        public static bool IsRFRangeCoverage(this CoverageType coverageType)
        {
            return coverageType == CoverageType.RFRange;
        }
    }
}
