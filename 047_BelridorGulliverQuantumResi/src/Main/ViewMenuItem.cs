/*
 * Keeps the View menu's availability tied to its children. The item is available only when its
 * base availability holds and at least one child is available. It listens to the child collection
 * so that each added child's PropertyChanged is subscribed and each removed child's is
 * unsubscribed. When any child reports an IsAvailable change, the item raises its own IsAvailable
 * change, so bindings read the getter again.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.QuantumResi.Main
{

    /// <summary>
    /// Represents the "View" top-level menu item available in the main menu.
    /// </summary>
    public class ViewMenuItem : BelridorMenuItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewMenuItem"/> class.
        /// </summary>
        public ViewMenuItem()
            : base(MenuItemTypes.View)
        {
            ChildMenuItems.CollectionChanged += ChildMenuItems_CollectionChanged;
        }

        private void ChildMenuItems_CollectionChanged(object
 sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change subscriptions; other actions such as Replace or Reset
            // leave the handlers as they are.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    IList newItems = e.NewItems;
                    if (newItems == null)
                        break;

                    // OfType skips entries that are not BelridorMenuItem, so only those children
                    // get the handler.
                    newItems.OfType<BelridorMenuItem>().ForEach((childMenuitem) =>
                    {
                        childMenuitem.PropertyChanged += ChildMenuitem_PropertyChanged;
                    });
                    OnPropertyChanged(nameof(IsAvailable));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    IList oldItems = e.OldItems;
                    if (oldItems == null)
                        break;

                    oldItems.OfType<BelridorMenuItem>().ForEach((childMenuitem) =>
                    {
                        childMenuitem.PropertyChanged -= ChildMenuitem_PropertyChanged;
                    });
                    OnPropertyChanged(nameof(IsAvailable));
                    break;

            }
        }

        private void ChildMenuitem_PropertyChanged(object
 sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes on a child are ignored, because only a child's availability
            // can change this item's derived availability.
            if (e.PropertyName == nameof(IsAvailable))
            {
                OnPropertyChanged(nameof(IsAvailable));
            }
        }

        /// <summary>
        /// Gets value indicating whether this <see cref="ViewMenuItem"/> is available or not.
        /// </summary>
        public override bool IsAvailable
        {
            get
            {
                if (base.IsAvailable)
                {
                    // Any returns false on an empty collection, so a View menu with no children,
                    // or with no available child, is unavailable even when the base says it is
                    // available.
                    return ChildMenuItems.Any(item => item.IsAvailable);
                }
                return false;
            }
        }
    }
}
