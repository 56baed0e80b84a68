/*
 * Written for the build (the first commit names it and lacks it): the drag preview that DragManager
 * makes when the source names a DragDropAdorner template; it shows the dragged data through that
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    public class CustomAdorner : BaseAdorner
    {
        private readonly ContentPresenter child;

        public CustomAdorner(UIElement adornedElement, DataTemplate template, object data) : base(adornedElement, new Point(0, 0))
        {
            child = new ContentPresenter { Content = data, ContentTemplate = template };
            AddVisualChild(child);
        }

        protected override Visual GetVisualChild(int index) => child;

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
