/*
 * Three distances that bound the search for a cable when a shade snaps to one: a vertical offset,
 * a horizontal offset and a scan length. The class holds only the values; the remarks on each
 * property describe how the scan uses them.
 */
using System.Linq;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>
    /// Plain settable doubles with no range check, so zero or negative values from the settings
    /// pass through unchanged.
    /// </summary>
    public class ShadeSnappingConfiguration
    {
        /// <summary>
        /// Begins vertically at the center of the shade, and extends in the direction of the roll 
        /// until it either finds a Cable or six feet have been scanned
        /// </summary>
        public double SnappingLookupVerticalOffsetForShade { get; set; }
        /// <summary>
        /// if the shade is a Standalone Shade, scans up to 40 inches in the direction of the side of the Shade 
        /// closest to the power supply to which it is assigned.
        /// </summary>
        public double SnappingLookupHorizontalOffsetForShade { get; set; }
        /// <summary>
        /// Scans the mapping canvas vertically from a start point located in the middle of the "back" of 
        /// the Shade, stopping either when a Cable is found, or the distance scanned exceeds six feet (72 inches).
        ///To avoid finding a Cable assigned to another Shade, the algorithm uses the center of 
        ///the line of the back of the shade as a direction line and measures the direction 2 feet to each side of this line.
        ///If the distance to the left fabric are greater then the right fabric then the direction would be inverted
        /// </summary>
        public double SnappingLookupLengthOffsetForShade { get; set; }
    }
}
