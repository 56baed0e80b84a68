/*
 * Attached to a ListBox of TLinkNodeModelView items, it watches the list's source collection.
 * Added nodes get their show-animation flag set and the list scrolls to the first of them. A
 * reset, a load or an unload of the list clears that flag on every item.
 */
using Belridor.Gulliver.ModelViews;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AutoScrollToAddedItemBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Collection hooks follow Loaded and Unloaded rather than attach and detach, so a list
            // that is reloaded subscribes again.
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a source that raises change notifications is hooked; for any other source
            // nothing is subscribed and no flags are cleared.
            if (((CollectionView)this.AssociatedObject.Items).SourceCollection is INotifyCollectionChanged)
            {
                this.ClearAnimation();
                ((INotifyCollectionChanged)((CollectionView)this.AssociatedObject.Items).SourceCollection).CollectionChanged += this.collection_CollectionChanged;
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            if (((CollectionView)this.AssociatedObject.Items).SourceCollection is INotifyCollectionChanged)
            {
                this.ClearAnimation();
                ((INotifyCollectionChanged)((CollectionView)this.AssociatedObject.Items).SourceCollection).CollectionChanged -= this.collection_CollectionChanged;
            }
        }

        /// <summary>
        /// Only Add and Reset are handled; Remove, Replace and Move leave the flags and the scroll
        /// position as they are.
        /// </summary>
        private void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // Every added item must be a TLinkNodeModelView, or the cast throws.
                        foreach (var item in e.NewItems)
                        {
                            ((TLinkNodeModelView)item).IsShowAnimationOnTLinkNode = true;
                        }
                    }
                    // Scrolls to the first added position: inserting two nodes at index 5 brings
                    // item 5 into view.
                    this.ScrollToIndex(e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.ClearAnimation();
                    break;
            }
        }

        /// <summary>
        /// Casts every item of ItemsSource to TLinkNodeModelView and turns its flag off; a null
        /// ItemsSource does nothing.
        /// </summary>
        private void ClearAnimation()
        {
            if (this.AssociatedObject.ItemsSource != null)
            {
                (from TLinkNodeModelView TLinkNodeModelView in (IEnumerable)this.AssociatedObject.ItemsSource
                 select TLinkNodeModelView).ToList().ForEach(delegate (TLinkNodeModelView TLinkNodeModelView)
                {
                    TLinkNodeModelView.IsShowAnimationOnTLinkNode = false;
                });
            }
        }

        private void ScrollToIndex(int index)
        {
            // Scrolls only when the index is below the item count of the list's view.
            if (this.AssociatedObject != null && ((CollectionView)this.AssociatedObject.Items).Count > index)
            {
                object item = this.AssociatedObject.Items[index];
                this.AssociatedObject.ScrollIntoView(item);
            }
        }
    }
}
