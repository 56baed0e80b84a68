/*
 * Written for the build (the first commit names it and lacks it): the frame that a hover target
 * draws around the item under a dragged item. It is added to the layer it is given when it is made,
 * and drawn around the item with the padding as the gap between the two. Detach takes it out of the
 * layer.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    public class BorderAdorner : Adorner
    {
        private readonly AdornerLayer layer;
        private readonly Thickness padding;
        private readonly Pen pen = new(SystemColors.HighlightBrush, 2);

        public BorderAdorner(UIElement targetItem, AdornerLayer layer, Thickness padding) : base(targetItem)
        {
            this.layer = layer;
            this.padding = padding;
            IsHitTestVisible = false;
            layer.Add(this);
        }

        public void Detach() => layer.Remove(this);

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            Rect frame = new(-padding.Left, -padding.Top,
                size.Width + padding.Left + padding.Right, size.Height + padding.Top + padding.Bottom);
            drawingContext.DrawRectangle(null, pen, frame);
        }
    }
}
