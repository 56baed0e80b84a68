/*
 * Closes a popup when the nearest enclosing ScrollViewer scrolls by an actual offset change. On
 * attach, it walks up the visual tree from the popup to that ScrollViewer and subscribes to its
 * ScrollChanged event. The handler closes an open popup only when the content height stayed the
 * same and the view moved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Attached behavior to auto-close popups when its scrollviewer changes    
    /// </summary>
    public class ClosePopupOnScrollChanged : Behavior<Popup>
    {
        public FrameworkElement Parent { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            Popup popup = base.AssociatedObject;
            if (popup != null)
            {
                Parent = popup;
                // The walk stops at the first ScrollViewer, or at null when a parent is not a
                // FrameworkElement. Either way, Parent ends as the ScrollViewer or null.
                while (Parent != null && !(Parent is ScrollViewer))
                {
                    Parent = VisualTreeHelper.GetParent(Parent) as FrameworkElement;
                }
            }
            ScrollViewer scrollViewer = Parent as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
                // Passing true also delivers ScrollChanged events that an inner element has
                // already marked handled.
                scrollViewer.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(scrollViewer_ScrollChanged), true);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            ScrollViewer scrollViewer = Parent as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= scrollViewer_ScrollChanged;
                scrollViewer.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(scrollViewer_ScrollChanged));
            }
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Popup popup = base.AssociatedObject;
            // Height changes are skipped because growing content also raises ScrollChanged. For
            // example, a 40-pixel ExtentHeightChange leaves the popup open, while a 12-pixel
            // VerticalChange with no extent change closes it.
            if (popup.IsOpen && e.ExtentHeightChange == 0)
            {
                if (e.VerticalChange != 0 || e.HorizontalChange != 0)
                {
                    popup.IsOpen = false;
                }
            }
        }
    }
}
