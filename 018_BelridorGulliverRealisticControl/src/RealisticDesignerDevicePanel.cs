/*
 * Lays its children out in one horizontal row of equal cells, each ItemWidth by ItemHeight with
 * DeviceOffset between neighbours. Measure and arrange both take their geometry from
 * CalculateRects, so a child is measured at the same size it is later placed at. Subclasses change
 * the row by overriding only CalculateRects. Changing any of the three sizes invalidates both
 * measure and arrange.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;

    public class RealisticDesignerDevicePanel : Panel
    {
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(RealisticDesignerDevicePanel), new FrameworkPropertyMetadata(185d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(RealisticDesignerDevicePanel), new FrameworkPropertyMetadata(86d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty DeviceOffsetProperty = DependencyProperty.Register("DeviceOffset", typeof(double), typeof(RealisticDesignerDevicePanel), new FrameworkPropertyMetadata(61d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public double ItemHeight
        {
            get => (double)this.GetValue(ItemHeightProperty);
            set => this.SetValue(ItemHeightProperty, value);
        }

        public double ItemWidth
        {
            get => (double)this.GetValue(ItemWidthProperty);
            set => this.SetValue(ItemWidthProperty, value);
        }

        public double DeviceOffset
        {
            get => (double)this.GetValue(DeviceOffsetProperty);
            set => this.SetValue(DeviceOffsetProperty, value);
        }

        /// <summary>
        /// Under an unbounded width or height, no child is measured and the panel asks for no
        /// space. Otherwise it claims the whole constraint, whatever the children need.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (constraint.Width == double.PositiveInfinity || constraint.Height == double.PositiveInfinity)
            {
                return Size.Empty;
            }

            var rects = this.CalculateRects(constraint);

            for (var i = 0; i < this.InternalChildren.Count; i++)
            {
                // Indexes the rectangles by child position, so CalculateRects must return at least
                // one rectangle per child.
                this.InternalChildren[i].Measure(rects[i].Size);
            }

            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var rects = this.CalculateRects(finalSize);

            for (var i = 0; i < this.InternalChildren.Count; i++)
            {
                this.InternalChildren[i].Arrange(rects[i]);
            }

            return finalSize;
        }

        /// <summary>
        /// With the defaults of 86 wide and 61 apart, three children start at x = 0, 147 and 294,
        /// all at y = 0 and 185 high.
        /// </summary>
        protected virtual Rect[] CalculateRects(Size panelSize)
        {
            var rect = new Rect[this.InternalChildren.Count];

            var xPos = 0d;
            for (var i = 0; i < this.InternalChildren.Count; i++)
            {
                rect[i] = new Rect(xPos, 0, this.ItemWidth, this.ItemHeight);

                xPos += this.ItemWidth + this.DeviceOffset;
            }

            return rect;
        }
    }
}
