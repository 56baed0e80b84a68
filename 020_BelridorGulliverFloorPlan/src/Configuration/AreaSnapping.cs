/*
 * Plain settable offsets and widths for area snapping and its lines, with no checks, so negative
 * or zero values are stored as given.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class AreaSnapping
    {
        public int AreaSnappingLineOffset { get; set; }

        public int AreaSnippingOffset { get; set; }

        public int SnappingLookupHorizontalOffsetForArea { get; set; }

        public int SnappingLookupVerticalOffsetForArea { get; set; }

        public double EdgeSnappingLineDashWidth { get; set; }

        public double SnappingLineEdgeMinimumOffset { get; set; }
    }
}
