/*
 * Written for the build (the first commit names it and lacks it): the insertion line that a drop
 * target shows while an item is dragged over a list. It is added to the layer it is given when it is
 * made, and drawn along the near edge of the target item (IsBeforeTargetItem) or its far edge: the
 * top or bottom edge in a vertical list, the left or right edge in a horizontal one, moved by the
 * offsets. Detach takes it out of the layer.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    public class LineAdorner : Adorner
    {
        private readonly bool hasVerticalOrientation;
        private readonly AdornerLayer layer;
        private readonly Pen pen = new(SystemColors.HighlightBrush, 2);

        public LineAdorner(bool hasVerticalOrientation, bool isBeforeTargetItem, UIElement targetItem, AdornerLayer layer) : base(targetItem)
        {
            this.hasVerticalOrientation = hasVerticalOrientation;
            IsBeforeTargetItem = isBeforeTargetItem;
            this.layer = layer;
            IsHitTestVisible = false;
            layer.Add(this);
        }

        public bool IsBeforeTargetItem { get; set; }

        public double VerticalLineAdornerOffset { get; set; }

        public double HorizontalLineAdornerOffset { get; set; }

        public void Detach() => layer.Remove(this);

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            Point start, end;
            if (hasVerticalOrientation)
            {
                double y = (IsBeforeTargetItem ? 0 : size.Height) + VerticalLineAdornerOffset;
                start = new Point(HorizontalLineAdornerOffset, y);
                end = new Point(size.Width + HorizontalLineAdornerOffset, y);
            }
            else
            {
                double x = (IsBeforeTargetItem ? 0 : size.Width) + HorizontalLineAdornerOffset;
                start = new Point(x, VerticalLineAdornerOffset);
                end = new Point(x, size.Height + VerticalLineAdornerOffset);
            }
            drawingContext.DrawLine(pen, start, end);
        }
    }
}
