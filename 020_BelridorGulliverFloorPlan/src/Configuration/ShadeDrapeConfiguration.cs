/*
 * Drape wire style: line width and colour, and the base wire length that the remark below defines.
 */
using System.Linq;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class ShadeDrapeConfiguration
    {
        /// <summary>
        /// Line with
        /// </summary>
        public double DrapeLineWidth { get; set; }
        /// <summary>
        /// Line color
        /// </summary>
        public ColorConfigration DrapeLineColor { get; set; }
        /// <summary>
        /// this length is average length of a wire required from start/end of a shade to device it has mapped in inches
        /// </summary>
        public double DrapeBaseLength { get; set; }
    }
}
