/*
 * Holds how a drawn item is placed: WPF horizontal and vertical alignment, content orientation,
 * and matching anchor points on parent and child. It also holds an x and y offset, and how
 * siblings dock and how far apart they sit. The constructor sets every value, and the internal
 * setters mean code outside this assembly can only read them afterwards.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class AlignmentConfigration
    {
        public AlignmentConfigration(
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment,
            Orientation contentOrientation,
            ContentAlignment parentAlignmentPoint,
            ContentAlignment childAlignmentPoint,
            double offsetX,
            double offsetY,
            Dock siblingDock,
            double siblingGap)
        {

            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            ParentAlignmentPoint = parentAlignmentPoint;
            ChildAlignmentPoint = childAlignmentPoint;
            ContentOrientation = contentOrientation;
            OffsetX = offsetX;
            OffsetY = offsetY;
            SiblingDock = siblingDock;
            SiblingGap = siblingGap;
        }

        public HorizontalAlignment HorizontalAlignment { get; internal set; }

        public VerticalAlignment VerticalAlignment { get; internal set; }

        public Orientation ContentOrientation { get; internal set; }

        /// <summary>
        /// ContentAlignment comes from System.Drawing, not WPF, so these two points use its
        /// nine-position values rather than the WPF alignment enums.
        /// </summary>
        public ContentAlignment ParentAlignmentPoint { get; internal set; }

        public ContentAlignment ChildAlignmentPoint { get; internal set; }

        public double OffsetX { get; internal set; }

        public double OffsetY { get; internal set; }

        public Dock SiblingDock { get; internal set; }

        public double SiblingGap { get; internal set; }
    }
}
