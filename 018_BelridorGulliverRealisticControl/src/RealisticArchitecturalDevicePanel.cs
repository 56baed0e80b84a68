/*
 * Custom panel that lines its children up in a single horizontal row. Each child gets a fixed
 * ItemWidth by ItemHeight slot anchored at the top, with a fixed 61-unit gap between slots.
 * Measure and arrange both take their slots from CalculateRects, so each child receives the same
 * size in both passes. Changing either item size re-runs both passes through the metadata flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public class RealisticArchitecturalDevicePanel : Panel
    {
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(Double), typeof(RealisticArchitecturalDevicePanel), new FrameworkPropertyMetadata(185.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(Double), typeof(RealisticArchitecturalDevicePanel), new FrameworkPropertyMetadata(86.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public Double ItemHeight
        {
            get { return (Double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public Double ItemWidth
        {
            get { return (Double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // if we're unbounded (ie, in a scroll viewer) return zero
            // this is just to keep things simple
            if (constraint.Width == Double.PositiveInfinity ||
                constraint.Height == Double.PositiveInfinity)
            {
                return Size.Empty;
            }

            var rects = CalculateRects(constraint);
            for (Int32 i = 0; i < this.InternalChildren.Count; i++)
            {
                this.InternalChildren[i].Measure(rects[i].Size);
            }

            // The panel always claims the whole constraint, whatever the number of children.
            // Nothing wraps, so slots beyond the available width fall outside the panel.
            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The size passed in does not matter, because CalculateRects places slots only from
            // ItemWidth, ItemHeight and the gap.
            var rects = CalculateRects(finalSize);

            for (Int32 i = 0; i < this.InternalChildren.Count; i++)
            {
                this.InternalChildren[i].Arrange(rects[i]);
            }

            return finalSize;
        }

        private Rect[] CalculateRects(Size panelSize)
        {
            Rect[] rects = new Rect[this.InternalChildren.Count];
            Double xLocation = 0;

            for (Int32 i = 0; i < this.InternalChildren.Count; i++)
            {
                rects[i] = new Rect(xLocation, 0, this.ItemWidth, this.ItemHeight);
                // With the defaults, slot left edges are 0, 147 (86 + 61), 294 and so on, each 86
                // wide and 185 high, and y is always 0.
                xLocation = xLocation + this.ItemWidth + 61; // 61 is gap (exact value is 61) between each UI element
            }
            return rects;
        }
    }
}
