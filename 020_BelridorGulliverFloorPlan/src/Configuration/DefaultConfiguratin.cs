/*
 * Holds general drawing settings: rotation anchor behaviour and size, selection tracker behaviour,
 * zoom limits, snapping offsets, keyboard movement steps, edge snapping override, opacity and the
 * snapping line style. SnappingLineConfiguration, defined here too, pairs a border with a shape
 * dimension for those lines.
 */
using System;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class DefaultConfiguration
    {
        public uint RotationAnchorMinZoomLevel { get; set; }

        private bool isRotationAnchorConstant;

        public bool IsRotationAnchorConstant
        {
            get
            {
                return isRotationAnchorConstant;
            }

            set
            {
                Boolean tempIsRotationAnchorConstant = false;
                // A bool's ToString gives True or False, which TryParse always reads back, so the
                // stored flag equals the assigned one.
                Boolean.TryParse(value.ToString(), out tempIsRotationAnchorConstant);
                isRotationAnchorConstant = tempIsRotationAnchorConstant;
            }
        }

        public bool IsSelectionTrackerConstant { get; set; }

        public int MaxZoomForCursorWithCoverageKey { get; set; }

        /// <summary>
        /// Snapping offsets are unsigned and cannot go negative, while the lookup offsets below are
        /// signed ints.
        /// </summary>
        public uint SnappingHorizontalOffset { get; set; }

        public uint SnappingVerticalOffset { get; set; }

        public uint SnappingHorizontalLineOffset { get; set; }

        public uint SnappingVerticalLineOffset { get; set; }

        public int SnappingLookupVerticalOffset { get; set; }

        public int SnappingLookupHorizontalOffset { get; set; }

        /// <summary>
        /// Small and large steps are separate settings; nothing here requires the large one to
        /// exceed the small one.
        /// </summary>
        public int SmallKeyMovementOffset { get; set; }

        public int LargeKeyMovementOffset { get; set; }

        public uint LengthOfRotationAnchor { get; set; }

        private bool overrideEdgeSnapping;

        public bool OverrideEdgeSnapping
        {
            get
            {
                return overrideEdgeSnapping;
            }

            set
            {
                Boolean tempOverrideEdgeSnapping = false;
                Boolean.TryParse(value.ToString(), out tempOverrideEdgeSnapping);
                overrideEdgeSnapping = tempOverrideEdgeSnapping;
            }
        }

        public double Opacity { get; set; }

        public SnappingLineConfiguration SnappingLineConfiguration { get; set; }
    }

    public class SnappingLineConfiguration
    {
        public BorderConfigration Border { get; set; }

        public ShapeDimensionConfigration ShapeDimension { get; set; }
    }
}
