/*
 * Written from its caller (declared nowhere in the first commit): the My Projects import summary attaches it to its
 * message grid, with AutoScroll bound to the view's auto-scroll check box. While AutoScroll is on, each row added to
 * the grid is scrolled into view, so the newest message stays visible.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.MapsAndDirectories
{
    public class DataGridAutoScrollToEndBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.Register(
            nameof(AutoScroll), typeof(bool), typeof(DataGridAutoScrollToEndBehavior), new PropertyMetadata(false));

        public bool AutoScroll
        {
            get { return (bool)GetValue(AutoScrollProperty); }
            set { SetValue(AutoScrollProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged += OnItemsChanged;
        }

        protected override void OnDetaching()
        {
            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= OnItemsChanged;
            base.OnDetaching();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AutoScroll && e.Action == NotifyCollectionChangedAction.Add && AssociatedObject.Items.Count > 0)
            {
                AssociatedObject.ScrollIntoView(AssociatedObject.Items[AssociatedObject.Items.Count - 1]);
            }
        }
    }
}
