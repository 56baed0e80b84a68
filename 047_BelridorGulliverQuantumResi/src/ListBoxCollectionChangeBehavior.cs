/*
 * Attaches to a ListBox and, once the list box has loaded, listens for changes to its item
 * collection so that every add, remove or reset moves focus onto the list box. The collection
 * handler is hooked in Loaded rather than in OnAttached, and OnDetaching removes both the Loaded
 * handler and the collection handler.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi
{
    class ListBoxCollectionChangeBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += new RoutedEventHandler(AssociatedObject_Loaded);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= new RoutedEventHandler(AssociatedObject_Loaded);
            ((INotifyCollectionChanged)AssociatedObject.Items).CollectionChanged -= RFIPopupView_CollectionChanged;
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            var listBoxControl = (ListBox)sender;
            
            ((INotifyCollectionChanged)listBoxControl.Items).CollectionChanged -= RFIPopupView_CollectionChanged;
            ((INotifyCollectionChanged)listBoxControl.Items).CollectionChanged += RFIPopupView_CollectionChanged;

        }

        void RFIPopupView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Focus sets logical focus within the focus scope, and Keyboard.Focus also requests
            // keyboard focus for the list box.
            AssociatedObject.Focus();
            Keyboard.Focus(AssociatedObject);
        }
    }
}
