/*
 * Ordered list side of an association: an owner P holds many items C, which a fetch method can
 * fill lazily the first time the list is read. Reads go through FullyMaterializedList, which runs
 * the fetch once for saved owners and skips it for new ones. Moves notify the owner through
 * OnBelridorListChanged. Items that report themselves deleted are dropped through RemoveItem, and
 * deleting the owner clears the whole list. The IList and ICollection interfaces allow reading,
 * Add and Remove, while other mutators throw localized exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of object references that are assigned to an owner object.
    /// </summary>
	internal sealed partial class AssociationList<C, P> : AssociationBase<C, P>, 
        IBelridorList, IList<C>
        where C : IDomainObject, IAssociationObject<C, P>
        where P : DomainObjectBase
	{
        private List<C> itemList;
        private string listName;
        private BelridorObservableReadOnlyCollection<C> observableReadOnlyItems;
        private OnItemsClearHandler<C> onClearContents;

        /// <summary>
        /// One shared reader instance supplies the localized exception text for every list.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

		internal AssociationList(P listOwner, string listName)
            : this(listOwner, listName, null, null)
		{ }
        internal AssociationList(P listOwner, string listName, FetchItemsMethod fetchItemsMethod)
            : this(listOwner, listName, null, fetchItemsMethod)
		{ }
        internal AssociationList(P listOwner, string listName, OnItemsClearHandler<C> onClearContents)
            : this(listOwner, listName, onClearContents, null)
		{ }
        internal AssociationList(P listOwner, string listName, OnItemsClearHandler<C> onClearContents, FetchItemsMethod fetchMembersMethod)
            : base(listOwner, fetchMembersMethod)
        {
            this.itemList = new List<C>();
            this.listName = listName;
            this.onClearContents = onClearContents;
        }

        public string ListName
        {
            get { return this.listName; }
        }

        public bool IsPartialList
        {
            get { return this.isAssociationPartiallyLoaded; }
        }

        /// <summary>
        /// The flag is cleared only after the fetch returns, so a fetch callback that read through
        /// this property would start the fetch again. LoadItem reads itemList directly, so loading
        /// items during the fetch does not re-enter it.
        /// </summary>
        private List<C> FullyMaterializedList
        {
            get
            {
                if (this.isAssociationPartiallyLoaded)
                {
                    if (!this.ownerOfAssociation.IsNew)
                    {
                        this.onFetchItemsMethod();
                    }
                    this.isAssociationPartiallyLoaded = false;
                }
                return this.itemList;
            }
        }

        protected override void OwnerDeleted()
        {
            ClearContents();
        }

		internal ReadOnlyCollection<C> GetContents()
		{
            return this.FullyMaterializedList.AsReadOnly();
		}

        /// <summary>
        /// The observable wrapper is built once over the live list and cached, so all callers share
        /// one instance and see later changes.
        /// </summary>
        public BelridorObservableReadOnlyCollection<C> GetObservableContents()
        {
            if (this.observableReadOnlyItems == null)
            {
                this.observableReadOnlyItems = new BelridorObservableReadOnlyCollection<C>(this.FullyMaterializedList, this.Owner, this.listName);
            }
            return this.observableReadOnlyItems;
        }

		/// <summary>
		/// Appends at the current end, after any pending fetch has run.
		/// </summary>
		internal void AddItem(C item)
		{
            AddItem(this.FullyMaterializedList.Count, item);
        }

        /// <summary>
        /// Example with [A,B,C,D]: moving A before C gives index 2 minus 1, because removing A
        /// shifts C left, so the result is [B,A,C,D]. Moving D before B keeps index 1 and gives
        /// [A,D,B,C]. Moving an item before itself does nothing.
        /// </summary>
        public void MoveItemBefore(C itemToMove, C item)
        {
            if (!this.FullyMaterializedList.Contains(item))
            {
                throw new BelridorInvalidArgumentException(0x1ecd); // Cannot set item before unknown object.
            }

            if (itemToMove.Equals(item)) return; // Do nothing

            int indexToMove = this.FullyMaterializedList.IndexOf(itemToMove);
            int existingItemIndex = this.FullyMaterializedList.IndexOf(item);

            int newIndex = existingItemIndex;

            if (indexToMove < existingItemIndex) newIndex--;

            this.MoveItem(newIndex, itemToMove);
        }

        /// <summary>
        /// Mirror of MoveItemBefore: the target index grows by one only when the moved item sits
        /// after the reference item. Example with [A,B,C,D]: moving A after C keeps index 2 and
        /// gives [B,C,A,D]. Moving D after A gives index 1 and [A,D,B,C].
        /// </summary>
        public void MoveItemAfter(C itemToMove, C item)
        {
            if (!this.FullyMaterializedList.Contains(item))
            {
                throw new BelridorInvalidArgumentException(0x1ece); // Cannot set item after unknown object.
            }

            if (itemToMove.Equals(item)) return; // Do nothing

            int indexToMove = this.FullyMaterializedList.IndexOf(itemToMove);
            int existingItemIndex = this.FullyMaterializedList.IndexOf(item);

            int newIndex = existingItemIndex;

            if (indexToMove > existingItemIndex) newIndex++;

            this.MoveItem(newIndex, itemToMove);
        }

        /// <summary>
        /// newIndex is the position after removal and must be below the count. A null item is
        /// ignored, and an item not in the list throws. The owner receives the new and old indexes
        /// together with a read-only view of the reordered list.
        /// </summary>
        internal void MoveItem(int newIndex, C item)
        {
            if (item == null) return;

            if (!this.FullyMaterializedList.Contains(item))
            {
                throw new BelridorException(0x3703); // Cannot remove object that is not in the list.
            }
            if (newIndex >= this.FullyMaterializedList.Count)
            {
                throw new BelridorException(0x3704); // New index has to be lesser that the item count.
            }

            int oldIndex = this.FullyMaterializedList.IndexOf(item);
            if (oldIndex == newIndex) return;

            this.FullyMaterializedList.Remove(item);
            this.FullyMaterializedList.Insert(newIndex, item);

            this.ownerOfAssociation.OnBelridorListChanged<C>(this.FullyMaterializedList.AsReadOnly(), this.listName, BelridorListChangedType.ItemMoved, newIndex, oldIndex, item);
        }

        /// <summary>
        /// Uses itemList rather than FullyMaterializedList, so calling it during a fetch never
        /// starts another fetch. It appends after whatever has been loaded so far.
        /// </summary>
        internal void LoadItem(C item)
        {
            LoadItem(this.itemList.Count, item);
        }

        /// <summary>
        /// Drops an item once it reports IsDeleted as true. Checking itemList avoids materializing
        /// the list and skips items that are already gone.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is C && e.PropertyName == "IsDeleted")
            {
                C itemDeleted = (C)sender;
                if (itemDeleted.IsDeleted)
                {
                    if (this.itemList.Contains(itemDeleted)) RemoveItem(itemDeleted);
                }
            }
        }

        #region IList<C> Members

        int IList<C>.IndexOf(C item)
        {
            return this.FullyMaterializedList.IndexOf(item);
        }

        /// <summary>
        /// Inserts, removals and writes by position are refused. Items enter only through Add and
        /// leave through Remove or deletion.
        /// </summary>
        void IList<C>.Insert(int index, C item)
        {
            throw new Exception(stringManager.GetExceptionString(0x2080, new object[] { "AssociationList", "Insert" }));
        }

        void IList<C>.RemoveAt(int index)
        {
            throw new Exception(stringManager.GetExceptionString(0x2080, new object[] { "AssociationList", "RemoveAt" }));
        }

        C IList<C>.this[int index]
        {
            get
            {
                return this.FullyMaterializedList[index];
            }
            set
            {
                throw new Exception(stringManager.GetExceptionString(0x20cf, new object[] { "this[index]", "AssociationList" }));
            }
        }

        #endregion

        #region ICollection<C> Members

        void ICollection<C>.Add(C item)
        {
            AddItem(item);
        }

        void ICollection<C>.Clear()
        {
            throw new Exception(stringManager.GetExceptionString(0x2080, new object[] { "AssociationList", "Clear" }));
        }

        bool ICollection<C>.Contains(C item)
        {
            return this.FullyMaterializedList.Contains(item);
        }

        void ICollection<C>.CopyTo(C[] array, int arrayIndex)
        {
            this.FullyMaterializedList.CopyTo(array, arrayIndex);
        }

        int ICollection<C>.Count
        {
            get { return this.FullyMaterializedList.Count; }
        }

        /// <summary>
        /// Even reading IsReadOnly throws.
        /// </summary>
        bool ICollection<C>.IsReadOnly
        {
            get
            {
                throw new Exception(stringManager.GetExceptionString(0x20cf, new object[] { "IsReadOnly", "AssociationList" }));
            }
        }

        /// <summary>
        /// Returns false for null or absent items. The check runs any pending fetch first.
        /// </summary>
        bool ICollection<C>.Remove(C item)
        {
            if (item == null || !this.FullyMaterializedList.Contains(item))
            {
                return false;
            }

            RemoveItem(item);
            return true;
        }

        #endregion

        #region IEnumerable<C> Members

        IEnumerator<C> IEnumerable<C>.GetEnumerator()
        {
            return this.FullyMaterializedList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.FullyMaterializedList.GetEnumerator();
        }

        #endregion
    }
}
