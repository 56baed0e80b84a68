/*
 * Covers an adorned element with a gray rectangle, for example to grey out a window while a modal
 * dialog is open.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// An implementation of the Adorner class that overrides 
    /// the OnRender method to draw a semi-transparent rectangle
    /// on top of the adorned element. This can be used to create
    /// modal dialogs or other types of UI elements.
    /// </summary>
    public class ModalDialogAdorner : Adorner
    {
        /// <summary>
        /// Constructs an instance of ModalDialogAdorner
        /// to adorn the specified element.
        /// </summary>
        public ModalDialogAdorner(UIElement adornedElement) : base(adornedElement) { }

        /// <summary>
        /// Overrides <see cref="UIElement.OnRender"/>.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.
        /// This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Fills and outlines with Brushes.Gray, a solid color, from the top-left corner across
            // DesiredSize, and the 1-pixel pen uses the same brush so the edge matches the fill.
            // Any see-through look has to come from the adorner's Opacity.
            drawingContext.DrawRectangle(Brushes.Gray,
                new Pen(Brushes.Gray, 1),
                new Rect(new Point(0, 0), DesiredSize));

            base.OnRender(drawingContext);
        }
    }
}
