/*
 * Attached to a TextBox, marks mouse-wheel events handled when the box's inner ScrollViewer shows
 * a vertical scrollbar, so the wheel stays with the text and does not bubble to outer scroll
 * containers. The handler is added on attach and removed on detach.
 */
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    internal class TextBoxWithScrollBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MouseWheel += new MouseWheelEventHandler(AssociatedObject_MouseWheel);
        }

        private void AssociatedObject_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var firstVisualDescendent = Utilities.GetFirstVisualDescendent(typeof(ScrollViewer), sender as DependencyObject);
            ScrollViewer scrollViewer = firstVisualDescendent as ScrollViewer;
            // When no ScrollViewer is found or its bar is hidden, Handled is false and the wheel
            // reaches the parent.
            e.Handled = scrollViewer != null && scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.MouseWheel -= new MouseWheelEventHandler(AssociatedObject_MouseWheel);
        }
    }
}
