/*
 * Stops the attached element from handling the mouse wheel itself and raises the same wheel
 * movement again as a bubbling MouseWheel event, so ancestors such as an outer ScrollViewer can
 * scroll instead.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the preview suppresses the element's own MouseWheel; the copy keeps device,
            // timestamp and delta and bubbles up from the element to its ancestors.
            e.Handled = true;
            var eventClone = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            AssociatedObject.RaiseEvent(eventClone);
        }
    }
}
