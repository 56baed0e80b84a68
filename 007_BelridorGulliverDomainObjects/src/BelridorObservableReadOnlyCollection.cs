/*
 * Wraps a domain object's child list in a read-only view that WPF can bind to, and turns the
 * owner's list-changed events into collection-changed notifications. ReadOnlyCollection keeps a
 * reference to the list it wraps, so items the owner adds or removes show up without copying. The
 * handler on the owner's BelridorListChanged event is attached when the first handler subscribes
 * and detached when the last one leaves, so an unbound view adds nothing to the owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


/// <summary>
/// Makes an observable version of a Boundstable collection.  Necessary for WPF binding
/// </summary>
namespace Belridor.Gulliver.DomainObjects
{
    public class BelridorObservableReadOnlyCollection<C> : ReadOnlyCollection<C>, INotifyCollectionChanged where C : IDomainObject
    {
        /// <summary>
        /// An owner's events carry a list name, and only events whose name matches this one are
        /// passed on, because one owner can hold several lists.
        /// </summary>
        private string listName;
        private DomainObjectBase ownerOfTheList;

        public BelridorObservableReadOnlyCollection(List<C> listToObserve, DomainObjectBase listOwner, string listName) : base(listToObserve)
        {
            this.listName = listName;
            this.ownerOfTheList = listOwner;
        }

        private void ownerOfTheList_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            if (collectionChanged != null && e.ListName == listName)
            {
                switch (e.ChangeType)
                {
                    // A move reports the item with its new position in ItemIndex and its previous
                    // position in OldIndex. Change types that have no case here are ignored.
                    case BelridorListChangedType.ItemMoved:
                        collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, e.ObjectAffected, e.ItemIndex, e.OldIndex));
                        break;
                    case BelridorListChangedType.ItemAdded:
                        collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.ObjectAffected, e.ItemIndex));
                        break;
                    case BelridorListChangedType.ObjectDeleted:
                        collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.ObjectAffected, e.ItemIndex));
                        break;
                    case BelridorListChangedType.Reset:
                        collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        break;
                }
            }
        }

        public event NotifyCollectionChangedEventHandler collectionChanged;
        //this is the interface that actually my WPF control will subscribe to...we need to hook this event to the internal ListChanged event logic
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // The owner is hooked only when the subscriber count goes from none to one, so
                // adding more handlers never registers the owner handler twice.
                if (collectionChanged == null && value != null)
                {
                    ownerOfTheList.BelridorListChanged += new BelridorListChangedEventHandler(ownerOfTheList_BelridorListChanged);
                }
                collectionChanged += value;
            }

            remove
            {
                if (collectionChanged != null)
                {
                    collectionChanged -= value;
                    if (collectionChanged == null)
                    {
                        // A newly built delegate removes the earlier one because delegates compare
                        // equal by target and method.
                        ownerOfTheList.BelridorListChanged -= new BelridorListChangedEventHandler(ownerOfTheList_BelridorListChanged);
                    }
                }
            }
        }
    }
}
