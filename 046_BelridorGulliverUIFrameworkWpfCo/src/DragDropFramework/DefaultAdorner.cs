/*
 * Draws a drag preview over an adorned element by painting the live look of another element into a
 * rectangle of that element's rendered size. Both public constructors pass to the private one,
 * which hands the adorned element and origin point to the base class and builds the rectangle
 * once. Layout is passed straight to that rectangle: measuring returns its desired size, and
 * arranging stretches it over the final size.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Default Adorner class
    /// </summary>
    public class DefaultAdorner : BaseAdorner
    {
        /// <summary>
        /// The adorner's only visual child. Its size is fixed at construction from the adorner
        /// element's RenderSize, so an element that has not yet been laid out gives a rectangle of
        /// zero size.
        /// </summary>
        private readonly Rectangle child;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement"> The adorned element </param>
        /// <param name="adornerElement"> The adorner element </param>
        public DefaultAdorner(UIElement adornedElement, UIElement adornerElement) : this(adornedElement, adornerElement, new Point(0, 0), 0.30)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement"> The adorned element </param>
        /// <param name="adornerElement"> The adorner element </param>
        /// <param name="adornerOrigin"> The adorner origin </param>
        public DefaultAdorner(UIElement adornedElement, UIElement adornerElement, Point adornerOrigin) : this(adornedElement, adornerElement, adornerOrigin, 0.30)
        { }

        private DefaultAdorner(UIElement adornedElement, UIElement adornerElement, Point adornerOrigin, double opacity)
            : base(adornedElement, adornerOrigin)
        {
            // A VisualBrush keeps rendering the adorner element's current appearance, so the
            // preview tracks that element instead of holding a snapshot taken here.
            VisualBrush brush = new VisualBrush(adornerElement);

            child = new Rectangle()
            {
                Width = adornerElement.RenderSize.Width,
                Height = adornerElement.RenderSize.Height,
                Fill = brush,
                Opacity = opacity,
            };
        }

        /// <summary>
        /// Overrides Visual.GetVisualChild, and returns a child at the specified index
        /// from a collection of child UIElements.
        /// </summary>
        /// <param name="index"> The Index </param>
        /// <returns> Returns Child </returns>
        protected override Visual GetVisualChild(int index)
        {
            // The single rectangle is returned as the visual child.
            return child;
        }

        /// <summary>
        /// Overrides FrameworkElement.MeasureOverride. Implements layout
        /// behavior used when measuring.
        /// </summary>
        /// <param name="finalSize"> The final size </param>
        /// <returns> Returns Size </returns>
        protected override Size MeasureOverride(Size finalSize)
        {
            // The rectangle has an explicit Width and Height, so a 120 by 24 element reports a 120
            // by 24 desired size when that much space is offered.
            child.Measure(finalSize);
            return child.DesiredSize;
        }

        /// <summary>
        /// Overrides FrameworkElement.ArrangeOverride. Implements layout
        /// behavior used when arranging child items.
        /// </summary>
        /// <param name="finalSize"> The final size </param>
        /// <returns> Returns Size </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Rect(finalSize) places the rectangle at the adorner's local 0,0 and stretches it
            // over the whole arranged area.
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
