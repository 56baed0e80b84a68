/*
 * Places one UIElement over the adorned element so that it covers it fully, for example to block
 * the main window behind a message. The child is added to both the visual and the logical tree, so
 * it renders and takes part in the element tree. Layout then gives it the whole adorned area.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public class MainWindowBlockMessageAdorner : Adorner
    {
        private UIElement adornerElement;

        public MainWindowBlockMessageAdorner(UIElement adornedElement, UIElement adornerElement) : base(adornedElement)
        {
            this.adornerElement = adornerElement;

            if (adornerElement is not null)
            {
                this.AddVisualChild(adornerElement);
                this.AddLogicalChild(adornerElement);
            }
        }

        /// <summary>
        /// Undoes both registrations made in the constructor, in reverse order.
        /// </summary>
        public void ClearChild()
        {
            if (this.adornerElement is not null)
            {
                this.RemoveLogicalChild(adornerElement);
                this.RemoveVisualChild(adornerElement);
                this.adornerElement = null;
            }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return this.adornerElement is null ? 0 : 1;
            }
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            this.adornerElement?.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0 && this.adornerElement is not null)
            {
                return this.adornerElement;
            }
            else
            {
                return base.GetVisualChild(index);
            }
        }

        /// <summary>
        /// Claims the full available size instead of measuring the child, so ArrangeOverride
        /// stretches the child across the whole area.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return constraint;
        }
    }
}
