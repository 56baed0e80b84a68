/*
 * Written for the build (the first commit names it and lacks it): the base of the drag previews.
 * It draws over the adorned element and follows the pointer: SetMousePosition takes a point in the
 * adorned element's space, and the preview is moved so that its origin point lies under it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    public abstract class BaseAdorner : Adorner
    {
        private readonly Point adornerOrigin;
        private Point mousePosition;

        protected BaseAdorner(UIElement adornedElement, Point adornerOrigin) : base(adornedElement)
        {
            this.adornerOrigin = adornerOrigin;
            IsHitTestVisible = false;
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>Moves the preview so that its origin lies under the pointer.</summary>
        public void SetMousePosition(Point position)
        {
            mousePosition = position;
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(mousePosition.X - adornerOrigin.X, mousePosition.Y - adornerOrigin.Y));
            return result;
        }
    }
}
