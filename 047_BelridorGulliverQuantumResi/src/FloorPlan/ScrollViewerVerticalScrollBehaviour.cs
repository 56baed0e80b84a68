/*
 * Lets a bound value drive the vertical position of a ScrollViewer. Whenever ScrollViewerOffset or
 * Multiplier changes, the viewer scrolls to their product. ScrollToTopOnLoad instead sends the
 * viewer to the top each time it raises Loaded. The Loaded handler is registered only between
 * attach and detach.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ScrollViewerVerticalScrollBehaviour: Behavior<ScrollViewer>
    {
        /// <summary>
        /// Logical offset; the viewer scrolls to this value multiplied by Multiplier, so it can be
        /// a row index or another unit rather than pixels.
        /// </summary>
        public static DependencyProperty ScrollViewerOffsetProperty = DependencyProperty.Register(
         nameof(ScrollViewerOffset),
         typeof(double),
         typeof(ScrollViewerVerticalScrollBehaviour),
         new PropertyMetadata(OnVerticalOffsetChanged));

        /// <summary>
        /// Defaults to 1.0, so an offset is used as-is until a multiplier is set; changing it alone
        /// also re-scrolls, using the current offset.
        /// </summary>
        public static DependencyProperty MultiplierProperty = DependencyProperty.Register(
        nameof(Multiplier),
        typeof(double),
        typeof(ScrollViewerVerticalScrollBehaviour),
        new PropertyMetadata(1.0, OnVerticalOffsetChanged));

        /// <summary>
        /// Has no change callback; it is read only when the viewer raises Loaded.
        /// </summary>
        public static DependencyProperty ScrollToTopOnLoadProperty = DependencyProperty.Register(
        nameof(ScrollToTopOnLoad),
        typeof(bool),
        typeof(ScrollViewerVerticalScrollBehaviour));

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        [System.ComponentModel.Bindable(true)]
        public double ScrollViewerOffset
        {
            get { return (double)GetValue(ScrollViewerOffsetProperty); }
            set { SetValue(ScrollViewerOffsetProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public double Multiplier
        {
            get { return (double)GetValue(MultiplierProperty); }
            set { SetValue(MultiplierProperty, value); }
        }

        /// <summary>
        /// Shared callback for both properties. Example: offset 3 and multiplier 40 give
        /// ScrollToVerticalOffset(120). A change made while no viewer is attached is dropped and
        /// takes effect only at the next change after attachment.
        /// </summary>
        private static void OnVerticalOffsetChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs e)
        {
            if (dependencyObj is ScrollViewerVerticalScrollBehaviour scrollViewerVerticalScrollBehaviour 
                && scrollViewerVerticalScrollBehaviour.AssociatedObject != null)
            {
                scrollViewerVerticalScrollBehaviour.AssociatedObject.ScrollToVerticalOffset(scrollViewerVerticalScrollBehaviour.ScrollViewerOffset * scrollViewerVerticalScrollBehaviour.Multiplier);
            }
        }

        public bool ScrollToTopOnLoad
        {
            get { return (bool)GetValue(ScrollToTopOnLoadProperty); }
            set { SetValue(ScrollToTopOnLoadProperty, value); }
        }

        /// <summary>
        /// Loaded can be raised again when the viewer re-enters the visual tree, so the reset to
        /// the top repeats each time.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ScrollToTopOnLoad)
            {
                this.AssociatedObject.ScrollToHome();
            }
        }
    }
}
