/*
 * Written here from the callers: the list side of an association adds, loads and removes its
 * items and clears itself when its owner is deleted. It follows the single association (Association.cs):
 * an added item is told its owner through its callbacks (SetAssignedObject), a loaded one only loads it
 * (LoadAssignedObject, no change raised), a removed one is told it has none; the owner hears of each change
 * through OnBelridorListChanged, as DomainObjectListBase tells it, and the clear handler runs when the list
 * becomes empty.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal sealed partial class AssociationList<C, P>
    {
        /// <summary>
        /// Assigns the item to the owner at the given position. A null item throws, a deleted item or one
        /// already in the list is ignored.
        /// </summary>
        internal void AddItem(int index, C item)
        {
            if (item == null)
            {
                throw new ArgumentException(stringManager.GetExceptionString(0x1B9D));
            }

            if (item.IsDeleted || this.FullyMaterializedList.Contains(item)) return;

            item.SetAssociationCallback(this.callbackMethods);
            // An item held by another owner leaves it first, as a single association's item does.
            P currentOwner = this.callbackMethods.GetAssignedObject();
            if (currentOwner != null && !currentOwner.Equals(this.ownerOfAssociation))
            {
                this.callbackMethods.UnassignObject(item);
            }
            this.FullyMaterializedList.Insert(index, item);
            this.callbackMethods.SetAssignedObject(this.ownerOfAssociation);

            item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
            this.ownerOfAssociation.OnBelridorListChanged<C>(this.itemList.AsReadOnly(), this.listName, BelridorListChangedType.ItemAdded, index, item);
        }

        /// <summary>
        /// Puts an item read from the database into the list; nothing is raised and nothing is marked
        /// dirty. A deleted item or one already loaded is ignored.
        /// </summary>
        internal void LoadItem(int index, C item)
        {
            if (item == null)
            {
                throw new ArgumentException(stringManager.GetExceptionString(0x1D98));
            }

            if (item.IsDeleted || this.itemList.Contains(item)) return;

            item.SetAssociationCallback(this.callbackMethods);
            this.itemList.Insert(index, item);
            this.callbackMethods.LoadAssignedObject(this.ownerOfAssociation);

            item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
        }

        /// <summary>
        /// Unassigns the item from the owner; an item that is not in the list is ignored.
        /// </summary>
        internal void RemoveItem(C item)
        {
            if (item == null) return;

            int index = this.FullyMaterializedList.IndexOf(item);
            if (index < 0) return;

            item.SetAssociationCallback(this.callbackMethods);
            this.callbackMethods.SetAssignedObject(default(P));
            item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            this.itemList.RemoveAt(index);

            this.ownerOfAssociation.OnBelridorListChanged<C>(this.itemList.AsReadOnly(), this.listName, BelridorListChangedType.ItemRemoved, index, item);
            if (this.onClearContents != null && this.itemList.Count == 0)
            {
                this.onClearContents(item);
            }
        }

        /// <summary>Removes every item, last first (the owner was deleted).</summary>
        internal void ClearContents()
        {
            while (this.FullyMaterializedList.Count > 0)
            {
                RemoveItem(this.itemList[this.itemList.Count - 1]);
            }
        }
    }
}
