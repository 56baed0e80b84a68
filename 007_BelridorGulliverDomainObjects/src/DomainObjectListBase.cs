/*
 * Ordered, owner-aware collection of project objects built on Collection<C>. Inserts, moves and
 * removals pass through the overridden InsertItem, AddItem and RemoveItem. These set each item's
 * parent and ParentList, renumber SortOrder to match position, and report the change to the owner
 * through OnBelridorListChanged; an optional clear handler fires once the list becomes empty.
 * Loading takes separate paths: LoadItem places items by their stored SortOrder without raising
 * events, and CreateListFromMemory re-adds cached children through the normal insert path. The
 * rest of the class generates unique default names, either numbered or in Excel-column style, and
 * runs paste, clone, clone-check and child-property copying over all items by position.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Represents a specific implementation for list.
    /// </summary>
    /// <typeparam name="C">Type of objects in the DomainObjectListBase.</typeparam>
    /// <typeparam name="P">Type of the parent item containing this list.</typeparam>
    public abstract partial class DomainObjectListBase<C, P> : Collection<C>, IDomainObjectList, IBelridorList
        where C : DomainObjectBase
        where P : DomainObjectBase
    { 
        /// <summary>
        /// This represents the reference to the parent or owner of the list.
        /// </summary>
        private P ownerOfTheList;

        /// <summary>
        /// This is base name used when new items are created in this list.
        /// </summary>
        private string defaultItemBaseName;

        /// <summary>
        /// Stores the name of the list.
        /// </summary>
        private readonly string listName;

        /// <summary>
        /// Stores the string manager instance.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Observable collection of all items in the list.
        /// </summary>
        private BelridorObservableReadOnlyCollection<C> observableReadOnlyItems;

        /// <summary>
        /// This is name of the class.
        /// </summary>
        private const string ClassName = "DomainObjectListBase";

        /// <summary>
        /// Indicates whether this Domain Object List is Being Deleted.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected bool isDeletingAll;

        /// <summary>
        /// DelegateHandler that is executed when this list is cleared of items.
        /// </summary>
        private readonly OnItemsClearHandler<C> itemsClearHandler;

        /// <summary>
        /// This is the handler for ignoring the items.
        /// </summary>
        protected IgnoreItemDelegate donotIgnoreHandler = item => false;

        /// <summary>
        /// Initializes a new instance of the DomainObjectListBase class
        /// Sets parent data member and the list name.
        /// </summary>
        /// <param name="listParent">This is the parent under which this list exists.</param>
        /// <param name="listName">This is the name for the list.</param>
        protected DomainObjectListBase(P listParent, string listName)
        {
            // Only the owner and the name are stored here. The clear handler stays null, and the
            // default base name stays unset until a derived class assigns it.
            this.ownerOfTheList = listParent;
            this.listName = listName;
        }

        /// <summary>
        /// Initializes a new instance of the DomainObjectListBase class
        /// Sets parent data member and the list name.
        /// </summary>
        /// <param name="listParent">This is the parent under which this list exists.</param>
        /// <param name="listName">This is the name for the list.</param>
        /// <param name="itemsClearHandler">Handler that is called when this list is cleared of items.</param>
        protected DomainObjectListBase(P listParent, string listName, OnItemsClearHandler<C> itemsClearHandler)
            : this(listParent, listName)
        {
            // With a handler set, both RemoveItem and RemoveItemWithoutDelete call it with the
            // last removed item whenever the list has become empty.
            this.itemsClearHandler = itemsClearHandler;
        }

        /// <summary>
        /// Gets the name of the list.
        /// </summary>
        /// <value>list name.</value>
        public string ListName
        {
            get { return this.listName; }
        }

        /// <summary>
        /// Gets the instance whose property is the list.
        /// </summary>
        /// <value>this is the owner instance of the list.</value>
        public P OwnerOfTheList
        {
            [DebuggerStepThrough]
            get
            {
                return this.ownerOfTheList;
            }

            [DebuggerStepThrough]
            protected set
            {
                // Assigning the current owner again is a no-op. No change is reported either way,
                // and items already in the list keep the BelridorParent they were given on
                // insertion.
                if (this.ownerOfTheList != value)
                {
                    this.ownerOfTheList = value;
                }
            }
        }

        /// <summary>
        /// Performs a fetch for the items of the list. The lists that read their items override it;
        /// a list that holds only what its owner hands it has nothing to read.
        /// </summary>
        public virtual void Fetch()
        {
        }

        /// <summary>
        /// Gets the default item base name.
        /// </summary>
        /// <value>default item base name of items in the list.</value>
        public virtual string DefaultItemBaseName
        {
            get
            {
                // There is no fallback base name: every name overload that reads this property
                // throws this localized exception until a derived class sets a value.
                if (this.defaultItemBaseName == null)
                {
                    throw new BelridorException(I18NStringKey.UNDEFINED_DEFAULT_ITEM_BASE_NAME);
                }

                return this.defaultItemBaseName;
            }

            protected set
            {
                this.defaultItemBaseName = value;
            }
        }

        /// <summary>
        /// Gets the value indicating whether list is being deleted all.
        /// </summary>
        public bool IsDeletingAll
        {
            get
            {
                // True only while DeleteAll is running its loop; it is false before and after.
                return this.isDeletingAll;
            }
        }

        /// <summary>
        /// Deletes given child. This method is used for delete child objects of the given
        /// item.
        /// </summary>
        /// <param name="child">
        /// Child item to delete.
        /// </param>
        private void DeleteChild(C child)
        {
            // Runs the item's own DeleteChild on an item that leaves through RemoveItem or is
            // replaced through SetItem. RemoveItemWithoutDelete never reaches it.
            child.DeleteChild();
        }

        /// <summary>
        /// This method provides the ability for the client to do processing once the item
        /// is removed.
        /// Handles in the subclass the actions to do after an item is removed from the
        /// list.
        /// </summary>
        /// <param name="item">Removed item.</param>
        /// <param name="suppressListchangedEvent">
        /// Indicated whether List has suppressed its changed event before removing the
        /// given item.
        /// </param>
        protected virtual void OnItemRemoved(C item, bool suppressListchangedEvent)
        {
        }

      /// <summary>
      /// This method removes the item from the list and the UI without deleting it.
      /// </summary>
      /// <param name="item">This is item  that needs to be removed.</param>
      /// <param name="suppressListchangedEvent">It false, fires event.</param>
        public virtual void RemoveItemWithoutDelete(IDomainObject item, bool suppressListchangedEvent)
        {
            // The cast throws for objects that are not C. An object that is not in the list gives
            // -1, and nothing is removed.
            var index = base.Items.IndexOf((C)item);
            if (index != -1)
            {
                // Collection<C>.RemoveItem is called directly, skipping this class's override, so
                // DeleteChild does not run and the item is only detached from the list.
                base.RemoveItem(index);
            }

            // When events are suppressed, SortOrder is not renumbered and OnItemRemoved is not
            // called. The remaining items then keep their old SortOrder values, with a gap where
            // the item was, until something calls UpdateSortOrder.
            if (!suppressListchangedEvent)
            {
                this.UpdateSortOrder();
                this.OnItemRemoved((C)item, suppressListchangedEvent);
                // The event carries the index the item had before removal, or -1 if it was not
                // found.
                this.OwnerOfTheList.OnBelridorListChanged(((List<C>)this.Items).AsReadOnly(), this.listName, BelridorListChangedType.ItemDeleted, index, item);
            }

            // This runs whether or not events were suppressed, and whenever the list is empty
            // afterwards, even if the item was never in it.
            if (this.itemsClearHandler != null && this.Count == 0)
            {
                this.itemsClearHandler(item as C);
            }
        }

        /// <summary>
        /// Loads the database being read, but this does not make any database calls. This
        /// method is used for when DBReader is loading data.
        /// </summary>
        /// <param name="item">
        /// Database Item to load into list and child item of this list.
        /// </param>
        public virtual void LoadItem(C item)
        {
            var index = 0;
            index = this.Count;
            // Scans backwards from the end for the last item whose SortOrder is not above the new
            // one, so items with equal SortOrder keep their load order. Example: stored orders [0,
            // 2, 5] and a new item with 3: at index 3 it compares 5 and moves on, at index 2 it
            // compares 2 and stops, so the item goes in at 2, between 2 and 5.
            for (; index > 0; index--)
            {
                if (this[index - 1].SortOrder <= item.SortOrder)
                {
                    break;
                }
            }

            // Inserts through Collection<C> directly, so no override runs. That means no capacity
            // check in a limited list, no BelridorParent change, no SortOrder renumbering and no
            // change event; the loaded SortOrder values are kept as they are.
            base.InsertItem(index, item);
            // ParentList is set after the insert. Later InsertItem calls use it to recognise the
            // item as a member of this list and treat it as a move.
            item.ParentList = this;
        }

        /// <summary>
        /// This inserts into the collection at the specified index. This also takes care
        /// of the changing the parent to the one specified by ownerOfTheList.
        /// <param name="index">the index for inserting.</param>
        /// <param name="item">the new item to be inserted.</param>
        /// </summary>
        protected override void InsertItem(int index, C item)
        {
            // Just created, needs to be inserted
            var movingWithinTheList = false;
            var oldIndex = 0;
            // A null item is ignored silently rather than added or rejected.
            if (item == null)
            {
                return;
            }

            // An item whose ParentList is this list is treated as a move. Any other item,
            // including one taken from another list, is treated as an add.
            if (item.ParentList == this)
            {
                // Moving within the same list
                movingWithinTheList = true;
                // Re-inserting an item at the index it already has returns early, with no
                // renumbering and no event.
                if (this.IndexOf(item) != index)
                {
                    // This is necessary because IndexOf(item) shows old index even in the
                    // overriden MoveItem method.
                    oldIndex = this.IndexOf(item);
                }
                else
                {
                    return;
                }

                // For an item already in the list, an append position becomes the last slot,
                // because a move adds no item to the count. Example: in [A, B, C], inserting A at
                // 3 becomes index 2, and the reorder event reports 2 with old index 0.
                if (index == this.Count)
                {
                    index--;
                }
            }

            // AddItem detaches the item, sets its parent and ParentList, inserts it and renumbers
            // SortOrder. The owner is therefore told about the change only after all of that is
            // done.
            this.AddItem(item, index, movingWithinTheList);
            if (movingWithinTheList)
            {
                // A move is reported as ItemMoved with both the new index and the old one.
                this.OwnerOfTheList.OnBelridorListChanged(((List<C>)this.Items).AsReadOnly(), this.listName, BelridorListChangedType.ItemMoved, index, oldIndex, item);
            }
            else
            {
                // An item new to this list is reported as ItemAdded at its final index.
                this.OwnerOfTheList.OnBelridorListChanged(((List<C>)this.Items).AsReadOnly(), this.listName, BelridorListChangedType.ItemAdded, index, item);
            }
        }

        /// <summary>
        /// Adding an item to the list should use this method.
        /// If moving an item within a list, the movingWithinTheList flag should be set to
        /// true.
        /// Inheritors of this class should not use this method since it does not call
        /// parent's insertitem. Instead override insertitem method.
        /// </summary>
        /// <param name="item">new item.</param>
        /// <param name="index">index for the new item.</param>
        /// <param name="movingWithinTheList">indicating whether this is moving within the
        /// list.</param>
        protected virtual void AddItem(C item, int index, bool movingWithinTheList)
        {
            // The detach step runs while the item still refers to its previous list, before the
            // new parent and ParentList are set. The move flag is passed through to it.
            item.RemoveFromParentListWithoutDelete<C, P>(movingWithinTheList);
            item.BelridorParent = this.OwnerOfTheList;
            item.ParentList = this;
            // Collection<C>.InsertItem is called directly so that this class's InsertItem
            // override, which itself calls AddItem, is not entered again.
            base.InsertItem(index, item);
            // Every insert renumbers the whole list, so SortOrder equals position afterwards; this
            // costs one pass over all items per insert.
            this.UpdateSortOrder();
        }

        /// <summary>
        /// Removes an item from the list.
        /// </summary>
        /// <param name="index">Index of an item to be removed.</param>
        protected override void RemoveItem(int index)
        {
            // The item is read before removal because the index no longer points to it afterwards.
            C item = this[index];
            base.RemoveItem(index);
            // Unlike RemoveItemWithoutDelete, removal here also runs the item's DeleteChild.
            this.DeleteChild(item);
            this.UpdateSortOrder();
            // The hook receives the owner's current SuppressListChangedEvent flag. The owner event
            // below is raised regardless of that flag.
            this.OnItemRemoved(item, this.OwnerOfTheList.SuppressListChangedEvent);
            this.OwnerOfTheList.OnBelridorListChanged(((List<C>)this.Items).AsReadOnly(), this.listName, BelridorListChangedType.ItemDeleted, index, item);

            // Fires once the last item has gone, with that item as the argument, so ClearItems
            // triggers it exactly once, on its final removal.
            if (this.itemsClearHandler != null && this.Count == 0)
            {
                this.itemsClearHandler(item);
            }
        }

        /// <summary>
        /// This is overridden because I need to perform actions for all items from the
        /// list.
        /// </summary>
        protected override void ClearItems()
        {
            // Removing from the front one item at a time sends every item through the full removal
            // path. Each removal runs DeleteChild, renumbers SortOrder and raises an ItemDeleted
            // event at index 0, and the clear handler fires at the end.
            while (this.Count > 0)
            {
                this.RemoveItem(0);
            }

            // The list is already empty at this point, so this only completes the Collection<C>
            // clear.
            base.ClearItems();
        }

        /// <summary>
        /// This method deletes all items in the list.
        /// </summary>
        internal void DeleteAll()
        {
            this.isDeletingAll = true;
            while (this.Count > 0)
            {
                // Deletes from the end so the remaining items do not shift. The loop stops only
                // when Count reaches zero, and Count is read again on every pass, so each item's
                // Delete(false) must take it out of this list.
                this[this.Count - 1].Delete(false);
            }

            this.isDeletingAll = false;
        }

        /// <summary>
        /// This method clones all items from the current list and pastes it in the root of
        /// target. It calls GenerateUniqueNameInList method of the ProjectDomainObject for
        /// the target parameter before pasting this list
        /// </summary>
        /// <param name="target">This is the target object for the paste operation.</param>
        public void PasteAllIn(DomainObjectBase target)
        {
            // The upper bound is taken once before the loop, so only the items present at the
            // start are pasted, from first to last.
            for (int i = this.Count - 1, j = 0; j <= i; j++)
            {
                this[j].PasteIn(target);
            }
        }

        /// <summary>
        /// Copy the children properties of each member from the given list to this list's
        /// members,the lists must have the same lengths.
        /// </summary>
        /// <param name="list">readonly collection of list of members to be copied from.</param>
        public virtual void CopyChildrenProperties(ReadOnlyCollection<C> list)
        {
            for (int i = this.Count - 1, j = 0; j <= i; j++)
            {
                // Items are paired by position: this[j] takes the child properties of list[j]. The
                // given list needs at least as many items as this one, or its indexer throws
                // ArgumentOutOfRangeException; any extra items in it are ignored.
                this[j].CopySingleChildProperty(list[j]);
            }
        }

        /// <summary>
        /// Move the member's children properties backward.
        /// </summary>
        /// <param name="startIndex">start index of the group to be moved (zero based).</param>
        /// <param name="groupCount">how many members' properties do we wanna move backward.</param>
        /// <param name="totalCount">total count.</param>
        internal virtual void MoveBackwardChildrenProperties(int startIndex, int groupCount, int totalCount)
        {
            // startIndex counts groups, so the first index is startIndex * groupCount, and
            // totalCount is the highest index touched, so it must be below Count. The copy goes
            // into its argument, so going upward each item takes the properties of the item
            // groupCount places after it before that one is overwritten. Example: startIndex 1,
            // groupCount 2, totalCount 6: item 2 takes from 4, item 3 from 5, and item 4 from 6.
            for (int i = startIndex * groupCount; i <= totalCount - groupCount; i++)
            {
                this[i + groupCount].CopySingleChildProperty(this[i]);
            }
        }

        /// <summary>
        /// Move the member's children properties forward.
        /// </summary>
        /// <param name="startIndex">start index of the group to be moved (zero based).</param>
        /// <param name="groupCount">how many members' properties do we wanna move forward.</param>
        /// <param name="totalCount">total count.</param>
        internal virtual void MoveForwardChildrenProperties(int startIndex, int groupCount, int totalCount)
        {
            // Works downward from index totalCount, each item taking the properties of the item
            // groupCount places before it, down to the group after the given one, so each source is
            // read before it is overwritten. Example: startIndex 1, groupCount 2, totalCount 6:
            // item 6 takes from 4, item 5 from 3, and item 4 from 2.
            for (int i = totalCount; i >= (startIndex * groupCount) + groupCount; i--)
            {
                this[i - groupCount].CopySingleChildProperty(this[i]);
            }
        }

        /// <summary>
        /// Copy the children properties of each member from the given list to this list's
        /// members,the lists must have the same lengths.
        /// </summary>
        /// <param name="list">list of members to be copied from.</param>
        internal virtual void CopyChildrenProperties(DomainObjectListBase<C, P> list)
        {
            // Delegates to the ReadOnlyCollection overload with a view of the other list's current
            // items, so the same positional pairing and length rule apply.
            this.CopyChildrenProperties(list.GetContents());
        }

        /// <summary>
        /// This method clones associations of all items found in this list.
        /// </summary>
        public virtual void CloneAssociations()
        {
            // As in PasteAllIn, the item count is captured once and items are visited from first
            // to last.
            for (int i = this.Count - 1, j = 0; j <= i; j++)
            {
                this[j].CloneAssociations();
            }
        }

        /// <summary>
        /// This method is used for checking the clone status between two lists.
        /// </summary>
        /// <param name="cloneDomainObjectList">
        /// This is the object list to check against.
        /// </param>
        /// <returns>
        /// Returns true if cloneDomainObjectList is a clone of the current list else it
        /// returns false.
        /// </returns>
        public virtual bool IsCloneOf(DomainObjectListBase<C, P> cloneDomainObjectList)
        {
            // A null list or a different item count is never a clone. An empty list counts as a
            // clone of another empty list.
            if (cloneDomainObjectList == null || cloneDomainObjectList.Count != this.Count)
            {
                return false;
            }

            // Items are compared pairwise by position, so the same items in a different order do
            // not count as a clone; the first mismatch ends the check.
            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].IsCloneOf(cloneDomainObjectList[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This method does not check for name duplicates from within the list. The new
        /// item is inserted at end of the list.
        /// </summary>
        /// <param name="index">
        /// this is the index where the item has to be replaced with the newly created
        /// child.
        /// </param>
        /// <param name="item">this is the item which has to be replaced.</param>
        protected override void SetItem(int index, C item)
        {
            // The old item's DeleteChild runs before it is replaced. The replacement goes straight
            // into the slot through Collection<C>, with no ParentList, parent, SortOrder or event
            // updates.
            this.DeleteChild(this[index]);
            base.SetItem(index, item);
        }

        /// <summary>
        /// Requires the parameter list to be in increasing SortOrder
        /// </summary>
        /// <param name="localList">
        /// needs to be in increasing order by SortOrder
        /// </param>
        /// <param name="sort">indicate whether to sort</param>
        /// <returns>Ordered list.</returns>
        private static List<C> GetOrderedObjects(List<C> localList, bool sort)
        {
            // OrderBy is a stable sort, so items with equal SortOrder keep the order the cache
            // returned them in. With sort off, the list is returned as it is.
            if (sort)
            {
                localList = localList.OrderBy(obj => obj.SortOrder).ToList();
            }

            return localList;
        }

        /// <summary>
        /// Creates list of objects whose ids are in the receiving result and that have the
        /// same parent we currently have.
        /// </summary>
        /// <param name="result">information about all children that was retrieved from the
        /// cache.</param>
        /// <param name="objectTypes">types of objects that we are looking for.</param>
        /// <param name="sortBySortOrder">whether to sort list by SortOrder.</param>
        protected void CreateListFromMemory(CacheGetAllChildrenResult result, ObjectType[] objectTypes, bool sortBySortOrder = true)
        {
            // A result with no child id collection leaves the list unchanged.
            if (result.ChildIdCollection != null)
            {
                var localList = new List<C>();
                foreach (uint objectId in result.ChildIdCollection)
                {
                    // Each id is looked up in the cache among the given object types. The cast to
                    // C throws if the cached object is of another type.
                    IDomainObject obj = Cache.GetCache().Get(objectTypes, objectId);
                    var domainObj = (C)obj;
                    // Deleted objects, and objects whose BelridorParent is a different owner, are
                    // skipped, so only live children of this owner are added.
                    if (!obj.IsDeleted && domainObj.BelridorParent.Equals(this.OwnerOfTheList))
                    {
                        localList.Add(domainObj);
                    }
                }

                foreach (C child in GetOrderedObjects(localList, sortBySortOrder))
                {
                    // Add goes through InsertItem and AddItem. Each child therefore gets this
                    // owner and list, SortOrder is renumbered to 0..n-1, and one ItemAdded event
                    // is raised per child.
                    this.Add(child);
                }
            }
        }

        /// <summary>
        /// Adding an item to the list should use this method.
        /// </summary>
        /// <returns>
        /// An object of derived class.
        /// </returns>
        public virtual C AddNew()
        {
            // None of the AddNew and InsertNew overloads has base behaviour. Each throws
            // NotImplementedException with a localized message naming this class and the method,
            // so a list that creates items must override them.
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.IDX_SD_SEE_DEVELOPER, ClassName, "AddNew"));
        }

        /// <summary>
        /// Adding an item to the list should use this method.
        /// </summary>
        /// <param name="name">new object name.</param>
        /// <returns>
        /// An object of derived class.
        /// </returns>
        public virtual C AddNew(string name)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.IDX_SD_SEE_DEVELOPER, ClassName, "AddNew"));
        }

        /// <summary>
        /// Insert a new item at the specified index. Must be reimplemented for derived
        /// classes.
        /// </summary>
        /// <param name="index">Insert at that index.</param>
        /// <returns>
        /// An object of derived class.
        /// </returns>
        public virtual C InsertNew(int index)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.IDX_SD_SEE_DEVELOPER, ClassName, "InsertNew"));
        }

        /// <summary>
        /// Insert a new item at the specified index. Must be reimplemented for derived
        /// classes.
        /// </summary>
        /// <param name="index">Insert at that index.</param>
        /// <param name="name">New object name.</param>
        /// <returns>
        /// An object of derived class.
        /// </returns>
        public virtual C InsertNew(int index, string name)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.IDX_SD_SEE_DEVELOPER, ClassName, "InsertNew"));
        }

        /// <summary>
        /// Inserts item at the provided position.
        /// </summary>
        /// <param name="itemToInsert">item to be inserted.</param>
        /// <param name="item">The input item will be insert at the specified position. </param>
        public void InsertBefore(C itemToInsert, C item)
        {
            // The reference item must already be in this list; otherwise a localized
            // invalid-argument exception is thrown.
            if (!this.Contains(item))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDX_DBR_CANNOT_INSERT_BEFORE);
            }

            // Inserting an item before itself does nothing.
            if (itemToInsert.Equals(item))
            {
                // Dragging and dropping within the same wallstation
                return;
            }

            var indexOfItemToInsert = this.IndexOf(itemToInsert);
            var indexOfItem = this.IndexOf(item);
            var index = indexOfItem;
            // When the moved item sits earlier in this same list, the target index is lowered by
            // one to allow for the item leaving its old slot. Example: in [A, B, C, D], A before C
            // gives index 1 and [B, A, C, D]; D before B keeps index 1 and gives [A, D, B, C]. An
            // item from another list has IndexOf -1 and a different ParentList, so its index is
            // not changed.
            if (itemToInsert.ParentList == this && indexOfItemToInsert < indexOfItem)
            {
                index--;
            }

            // InsertItem then handles the move or the add, including the change event.
            this.InsertItem(index, itemToInsert);
        }

        /// <summary>
        /// Inserts item at the provided position.
        /// </summary>
        /// <param name="itemToInsert">The input item will be insert after the specified position.</param>
        /// <param name="item">item to be inserted.</param>
        public void InsertAfter(C itemToInsert, C item)
        {
            if (!this.Contains(item))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDX_DBR_CANNOT_INSERT_AFTER);
            }

            if (itemToInsert.Equals(item))
            {
                // Dragging and dropping within the same wallstation
                return;
            }

            var indexOfItemToInsert = this.IndexOf(itemToInsert);
            var indexOfItem = this.IndexOf(item);
            var index = indexOfItem;
            // The index moves past the reference item unless the moved item sits earlier in this
            // list. Example: in [A, B, C, D], A after C keeps index 2 and gives [B, C, A, D]; D
            // after A gives index 1 and [A, D, B, C]. C after B gives index 2, C's own index, so
            // InsertItem returns without change.
            if (itemToInsert.ParentList != this || indexOfItemToInsert >= indexOfItem)
            {
                index++;
            }

            this.InsertItem(index, itemToInsert);
        }

        /// <summary>
        /// Returns next name of object that is unused in this list.
        /// </summary>
        /// <remarks>
        /// It will reuse the name number of deleted objects to the left(upper).
        /// For example: Name object "Object 1", "Object 2" and "Object 3" is displayed to
        /// the user/modeller.
        /// Now the user right clicks the object list, chooses "New Name" and "Object 2" is
        /// displayed in the Name Edit box.
        /// Now the user deletes the object "Object 3". The user where again to create a new
        /// object. If the user again right clicks the object list and chooses "New Name"
        /// then the name "Object 3" will be created again.
        /// </remarks>
        /// <param name="baseName">common part of name to all objects in the list.</param>
        /// <returns>
        /// New name of object unused in this list.
        /// </returns>
        public string GenerateNextObjectNameInList(string baseName)
        {
            // Names are checked against GetExistingItems, so a derived list that overrides that
            // hook also changes the names considered here.
            return UniqueNameUtility.GenerateNextObjectNameInList(baseName, this.GetExistingItems());
        }

        /// <summary>
        /// This method generates the next group of  default name using the default name base. i.e. if
        /// defaultItemBaseName is "Area " and if few areas like are existing [Area 001,Area 002]
        /// this function will generate Area 003 and so on.  If the generated name is not
        /// unique then the function will check in the default name base and find the next
        /// available name. If the default name base is not unique, it will use the
        /// defaultitembase name and get a unique name.
        /// </summary>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <returns>
        /// Returns the group of default names. ex:  Area 002.
        /// </returns>
        public string GetNextObjectName(int numberLength)
        {
            // All the overloads below end in the protected GetNextObjectName with the existing
            // items. Those without a baseName read DefaultItemBaseName and therefore throw while
            // it is unset.
            return this.GetNextObjectName(this.DefaultItemBaseName, numberLength, null);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area 002,
        /// and so on.  If the generated name is not unique then the function will check in
        /// the default name base and find the next available name.  If the default name
        /// base is not unique, it will use the defaultitembase name and get a unique name.
        /// </summary>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="ignoreItemDelegate">
        /// handler for ignoring selected items.
        /// </param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(int numberLength, IgnoreItemDelegate ignoreItemDelegate)
        {
            // Passes no preferred suffix, so numbering follows the highest suffix found.
            return this.GetNextObjectName(this.DefaultItemBaseName, numberLength, null, ignoreItemDelegate);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area" then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="suffixNumberToUse">
        /// The suffix number used for the new name. If set to null, the method will genarate
        /// it. If the there is no unutilized range in the sequence the maximum value from
        /// the sequence will be incremented and the result will be used.
        /// </param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(int numberLength, uint? suffixNumberToUse)
        {
            return this.GetNextObjectName(this.DefaultItemBaseName, numberLength, suffixNumberToUse);
        }

        /// <summary>
        /// This method generates the next name using the given name base. If baseName is
        /// "Object " then this function will generate Object 001, Object 002, and so on.
        /// If the generated name is not unique then the function will check in the
        /// default name base and find the next available name.  If the default name base is
        /// not unique, it will use the defaultitembase name and get a unique name.
        /// This should be used when trying to generate a new default name from a different
        /// name base. eg. When duplicating an object.
        /// </summary>
        ///<remarks>
        /// You would think that given the name of Area 001, that the next suggested name
        /// would be Area 002, but it really generates and 'Area ' appended with the next
        /// number. The number being calculated by using the greatest in the existing list.
        ///</remarks>
        /// <param name="baseName">
        /// which name base will be used to generate the new object name.
        /// </param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName
        /// is provided. If the object name exceeds 50 characters then it will be truncated and suffixed by a number.
        /// </param>
        /// <returns>
        /// Returns the object name using the default name base. Ex: Object 004
        /// </returns>
        public string GetNextObjectName(string baseName, int numberLength)
        {
            return this.GetNextObjectName(baseName, numberLength, null);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="baseName">
        /// Name of the base with which the next name is generated.
        /// </param>
        /// <param name="separatorType">separator type used for making the name</param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(string baseName, string separatorType, int numberLength)
        {
            // Uses the default ignore handler, which skips no items, together with the caller's
            // separator.
            return this.GetNextObjectName(baseName, numberLength, null, this.donotIgnoreHandler, separatorType);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="baseName">
        /// Name of the base with which the next name is generated.
        /// </param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided. If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="suffixNumberToUse">
        /// The suffix number used for the new name. If set to null, the method will genarate
        /// it. If the there is no unutilized range in the sequence the maximum value from
        /// the sequence will be incremented and the result will be used.
        /// </param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(string baseName, int numberLength, uint? suffixNumberToUse)
        {
            // Skips no items when collecting suffixes.
            return this.GetNextObjectName(baseName, numberLength, suffixNumberToUse, this.donotIgnoreHandler);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="baseName">
        /// Name of the base with which the next name is generated.
        /// </param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="suffixNumberToUse">
        ///  The suffix number used for the new name. If set to null, the method will genarate
        /// it. If the there is no unutilized range in the sequence the maximum value from
        /// the sequence will be incremented and the result will be used.
        /// </param>
        /// <param name="ignoreItemDelegate">
        /// handler for ignoring the selected items.
        /// </param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(string baseName, int numberLength, uint? suffixNumberToUse, IgnoreItemDelegate ignoreItemDelegate)
        {
            // A single space is the separator unless the caller picks one, so base 'Area' yields
            // names such as 'Area 004'.
            const string seperator = " ";
            return this.GetNextObjectName(baseName, numberLength, suffixNumberToUse, ignoreItemDelegate, seperator);
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="baseName">
        /// Name of the base with which the next name is generated.
        /// </param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="suffixNumberToUse">
        ///  The suffix number used for the new name. If set to null, the method will genarate
        /// it. If the there is no unutilized range in the sequence the maximum value from
        /// the sequence will be incremented and the result will be used.
        /// </param>
        /// <param name="ignoreItemDelegate">
        /// handler for ignoring the selected items.
        /// </param>
        /// <param name="seperatorType">Seperator type used in generating the object name.</param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        public string GetNextObjectName(string baseName, int numberLength, uint? suffixNumberToUse, IgnoreItemDelegate ignoreItemDelegate, string seperatorType)
        {
            // The set of names comes from the GetExistingItems hook at call time.
            return this.GetNextObjectName(this.GetExistingItems(), baseName, numberLength, suffixNumberToUse, ignoreItemDelegate, seperatorType);
        }

        /// <summary>
        /// Supplies the items whose names are scanned when names are generated. The default is the
        /// live backing list of this collection; a derived list may override it to return a
        /// different set.
        /// </summary>
        protected virtual IList<C> GetExistingItems()
        {
            return this.Items;
        }

        /// <summary>
        /// This method generates the next name using the default name base. If
        /// defaultItemBaseName is "Area " then this function will generate Area 001, Area
        /// 002, and so on.  If the generated name is not unique then the function will
        /// check in the default name base and find the next available name.  If the
        /// default name base is not unique, it will use the defaultitembase name and get
        /// a unique name.
        /// </summary>
        /// <param name="existingItems">
        /// list of already existing items.
        /// </param>
        /// <param name="baseName">
        /// Name of the base with which the next name is generated.
        /// </param>
        /// <param name="numberLength">
        /// how many digits have to be used to signify the numbers. Only when the baseName is
        /// provided.If the object name exceeds 50 characters
        /// then it will be truncated and suffixed by a number.
        /// </param>
        /// <param name="suffixNumberToUse">
        ///  The suffix number used for the new name. If set to null, the method will genarate
        /// it. If the there is no unutilized range in the sequence the maximum value from
        /// the sequence will be incremented and the result will be used.
        /// </param>
        /// <param name="ignoreItemDelegate">
        /// handler for ignoring the selected items.
        /// </param>
        /// <param name="separatorType">seperator type used in generating the name eg: ' ' or '-'</param>
        /// <returns>
        /// Returns the default name. ex: Area 002.
        /// </returns>
        protected string GetNextObjectName(IList<C> existingItems, string baseName, int numberLength, uint? suffixNumberToUse, IgnoreItemDelegate ignoreItemDelegate, string separatorType)
        {
            // The base is trimmed, and the separator is appended only if something is left, so an
            // empty or blank base gives plain numbers such as '004' with a length of 3.
            var requestedBaseName = baseName;
            baseName = baseName.Trim();

            if (baseName.Length > 0)
            {
                baseName += separatorType;
            }

            uint iMaxSuffix = 0; // starts at 0, because 0 is the next resulting name when no other object has the base name
            // A preferred suffix only raises the floor: unless the value reached is uint.MaxValue,
            // the result is one above the larger of it and the highest suffix found. Example: a
            // preference of 10 with 'Area 003' present gives 'Area 011'.
            if (suffixNumberToUse.HasValue)
            {
                // starts at the specified value (set when the original name, that we discovered a name colision with, was in the base name section)
                iMaxSuffix = suffixNumberToUse.Value;
            }

            // Sized for every item, since each item can contribute at most one suffix; slots that
            // are not filled stay 0.
            var existingNameSuffixes = new uint[existingItems.Count];
            uint numberOfsuffixes = 0;
            foreach (C child in existingItems)
            {
                // Ignore potential unwated suffixes
                var tempDomainObject = (DomainObjectBase)child;
                // A name counts only if the ignore handler lets it through, it starts with the
                // base plus separator (ignoring case in the current culture), and the rest parses
                // as an unsigned integer. Example: with base 'Area ', 'Area 003' gives 3 and 'area
                // 12' gives 12, while 'Area 3b', 'Areas 4' and 'Area' are skipped.
                if (!ignoreItemDelegate(tempDomainObject) && tempDomainObject.Name.StartsWith(baseName, StringComparison.CurrentCultureIgnoreCase) && uint.TryParse(tempDomainObject.Name.Substring(baseName.Length), out var suffix))
                {
                    if (suffix > iMaxSuffix)
                    {
                        iMaxSuffix = suffix;
                    }

                    existingNameSuffixes[numberOfsuffixes] = suffix;
                    numberOfsuffixes++;
                }
            }

            if (numberOfsuffixes == uint.MaxValue)
            {
                // The container is full, so all names are taken. We can not allocate a new name.
                throw new NotSupportedException();
            }

            // Only when the highest suffix is already uint.MaxValue, so adding one would overflow,
            // does the method look for a gap instead. It sorts the collected slots and takes one
            // above the first value that is more than one above its predecessor. If no such gap is
            // found, the value stays uint.MaxValue.
            if (iMaxSuffix == uint.MaxValue)
            {
                Array.Sort(existingNameSuffixes);
                uint lastNumber = 0;
                for (uint iSearch = 0; (long)iSearch < existingNameSuffixes.Length; iSearch++)
                {
                    if (existingNameSuffixes[iSearch] - lastNumber > 1)
                    {
                        /* Found an unused number */
                        iMaxSuffix = lastNumber + 1;
                        break;
                    }
                    else
                    {
                        lastNumber = existingNameSuffixes[iSearch];
                    }
                }
            }
            else
            {
                // In the normal case the next number follows the highest one. Example: existing
                // 'Area 001' and 'Area 003' give 4, so a gap such as 2 is not reused here.
                iMaxSuffix = iMaxSuffix + 1;
            }

            if (numberLength > 0)
            {
                // A positive numberLength becomes a zero-padded custom format with that many
                // digits, e.g. 4 with length 3 gives '004'. Larger numbers print in full, e.g.
                // 1234 stays '1234'. A numberLength of zero or less prints the number without
                // padding.
                baseName += iMaxSuffix.ToString(new string('0', numberLength), I18NManager.CurrentCulture);
            }
            else
            {
                baseName += iMaxSuffix.ToString(I18NManager.CurrentCulture);
            }

            // If the finished name fails the Name validation rules and was not built from the
            // default base name, generation runs again with DefaultItemBaseName as the base. The
            // rerun uses the same items, suffix floor, ignore handler and separator.
            if (!this.ValidatedName(baseName) && !requestedBaseName.Equals(this.DefaultItemBaseName))
            {
                // specified base name is not a valid base name .. so use default
                baseName = this.DefaultItemBaseName;
                return this.GetNextObjectName(existingItems, baseName, numberLength, suffixNumberToUse, ignoreItemDelegate, separatorType);
            }

            return baseName;
        }

        /// <summary>
        /// Runs the Name pre-validation with the string validation rules and no target object. Only
        /// a PreValidationException counts as invalid; any other exception reaches the caller.
        /// </summary>
        private bool ValidatedName(string baseName)
        {
            bool retVal = true;

            try
            {
                BusinessRuleManager.GetInstance().PreValidate(typeof(DomainObjectBase), null, "Name", baseName, typeof(StringValidationRules));
            }
            catch (PreValidationException)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// This method searches for item with the same name and executes the methods to get
        /// another name.
        /// </summary>
        /// <param name="item">item to be added to the list.</param>
        /// <returns>item name.</returns>
        public string GetNextAvailableNameIfExistsInList(DomainObjectBase item)
        {
            // A clash is a different item in this list with the same name, ignoring case under the
            // invariant culture. The item itself is excluded through Equals, so it may already be
            // in the list.
            if (this.Any(child => !child.Equals(item) && string.Compare(child.Name, item.Name, true, I18NManager.InvariantCulture) == 0))
            {
                // On a clash, a new name is built from the name's own trailing digits; otherwise
                // the name is returned unchanged.
                return this.GetNextObjectNameBasedOf(item.Name);
            }

            return item.Name;
        }

        /// <summary>
        /// Compares name parameter with items within the list. If exists, it execute the
        /// methods to get another name consecutively.
        /// </summary>
        /// <param name="itemName">name to be checked in the list.</param>
        /// <returns>unique item name in the list.</returns>
        internal string GetNextObjectNameBasedOf(string itemName)
        {
            var baseCount = 0;
            var suffixNumber = 0;
            var regex = new System.Text.RegularExpressions.Regex("(\\d+)$");
            var match = regex.Match(itemName);
            if (match != null)
            {
                // match.Value is empty when there are no trailing digits, so the digit count is
                // then 0. Example: 'Area 007' gives 3.
                suffixNumber = match.Value.Count();
            }

            // The prefix is everything before the trailing digits, including any space, e.g. 'Area
            // ' for 'Area 007'.
            var prefix = itemName.Substring(0, itemName.Length - suffixNumber);
            if (suffixNumber == 0)
            {
                // A name without trailing digits still gets a one-digit number. Example: 'Lobby'
                // gives the base 'Lobby' and, with no numbered 'Lobby' items, the result 'Lobby
                // 1'.
                suffixNumber = 1;
            }

            // The result is kept within 50 characters, counting prefix, digits and one separator,
            // by removing characters from the end of the prefix. Example: a 48-character prefix
            // with 3 digits totals 52, so 2 characters are removed, leaving 46 + 1 + 3 = 50.
            if (prefix.Length + suffixNumber + 1 > 50)
            {
                //// Will the name length exceed 50 after concatenation?
                baseCount = prefix.Length + suffixNumber + 1 - 50;
                // Characters are removed only when the prefix is long enough to give them up;
                // otherwise it is left as it is.
                if (prefix.Length >= baseCount)
                {
                    prefix = prefix.Remove(prefix.Length - baseCount);
                }
            }

            // The digit count of the given name becomes the padding width. Example: 'Area 007'
            // clashing, with 'Area 007' and 'Area 012' present, yields 'Area 013'.
            return this.GetNextObjectName(prefix, suffixNumber);
        }

        /// <summary>
        /// This method makes the sortorder in the reorder algorithms as contiguous and if
        /// asked for, updates the presentation.
        /// </summary>
        public virtual void UpdateSortOrder()
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                // SortOrder is set to each item's position, 0 to Count-1, with no gaps. AddItem
                // and RemoveItem call this after every change, so SortOrder normally equals
                // position.
                this.Items[i].SortOrder = i;
            }
        }

        /// <summary>
        /// Sorts the list through a given comparer. This permanently sorts the list and
        /// resets the base sort order shortens the sortorder space usage.
        /// </summary>
        /// <param name="comparer">Compares two objects.</param>
        /// <param name="updateUI">Indicates whether the UI should be repopulated.</param>
        public void PermanentSort(IComparer<C> comparer, bool updateUI = false)
        {
            // Sorting needs the concrete List<C> behind the collection, which the parameterless
            // Collection<C> constructor creates. Any other backing list gets a localized
            // NotSupportedException.
            var sorableItems = this.Items as List<C>;
            if (sorableItems == null)
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.IDX_DBR_PERMANENTSORT_NOT_SUPPORTED));
            }

            // Zero or one item is already sorted, so nothing is renumbered or raised.
            if (sorableItems.Count > 1)
            {
                // List.Sort is not stable, so items the comparer treats as equal can come out in
                // either order.
                sorableItems.Sort(comparer);
                var listChanged = false;
                for (var i = 0; i < sorableItems.Count; i++)
                {
                    // Any item whose SortOrder differs from its new position means the order
                    // changed. If none differ, nothing further happens.
                    if (sorableItems[i].SortOrder != i)
                    {
                        listChanged = true;
                        break;
                    }
                }

                if (listChanged)
                {
                    this.UpdateSortOrder();
                    if (updateUI)
                    {
                        // The refresh event is raised only when asked for and only when the order
                        // changed. It carries index 0 and no item, as the whole list is affected.
                        this.OwnerOfTheList.OnBelridorListChanged(((List<C>)this.Items).AsReadOnly(), this.listName, BelridorListChangedType.Reset, 0, (IDomainObject)null);
                    }
                }
            }
        }

        /// <summary>
        /// Converts integer to bijective base-26 representation
        /// (not actual base-26, but a system used in Excel and similar applications).
        ///
        /// 1 -> A, 2 -> B, ..., 26 -> Z, 27 -> AA, 28 -> AB, ...
        /// </summary>
        public static string toBase26(int number)
        {
            var result = new System.Text.StringBuilder();

            // Each pass subtracts one before taking the remainder, so the digits run from 1 to 26
            // with no zero. Example: 28 becomes 27, giving 'B', and 27 / 26 = 1; then 1 becomes 0,
            // giving 'A'; reversed, the result is 'AB'. Zero or a negative number gives an empty
            // string.
            for (; number > 0; number /= 26)
            {
                number--;
                result.Append((char)('A' + (number % 26)));
            }

            var charArray = result.ToString().ToCharArray();
            // Digits are produced least significant first, so they are reversed before returning.
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// This method removes the given child from the list.
        /// </summary>
        /// <param name="child">
        /// item to be deleted.
        /// </param>
        public void RemoveChild(IDomainObject child)
        {
            // Collection<C>.Remove finds the item and calls the RemoveItem override, so the full
            // delete path runs. An item not in the list is ignored, and an object that is not a C
            // makes the cast throw.
            this.Remove((C)child);
        }

        /// <summary>
        /// This method gets the collection of children.
        /// </summary>
        public ReadOnlyCollection<C> GetContents()
        {
            // The view wraps the live backing list, so it reflects later changes to the list.
            return ((List<C>)this.Items).AsReadOnly();
        }

        /// <summary>
        /// Returns collection of all items in a list, doesn't allow to modify list.
        /// This should be used for WPF bindings.
        /// </summary>
        /// <returns>Observable collection of all items in a list.</returns>
        public BelridorObservableReadOnlyCollection<C> GetObservableContents()
        {
            // Created on the first call and reused afterwards, so every caller binds to the same
            // collection over the same backing list, owner and list name.
            if (this.observableReadOnlyItems == null)
            {
                this.observableReadOnlyItems = new BelridorObservableReadOnlyCollection<C>((List<C>)this.Items, this.ownerOfTheList, this.ListName);
            }

            return this.observableReadOnlyItems;
        }

        /// <summary>
        /// Generates the next name from the given name. If the given name is A then this method
        /// will return B, if the given name is AB then it will return AC.
        /// </summary>
        /// <param name="name">Name from which new name is generated.</param>
        /// <returns>
        /// Next name from the given name.
        /// </returns>
        public string GetNextExcelColumnStyleName(string name)
        {
            // Returns the next name in the series without checking whether an item already uses
            // it.
            return this.GenerateExcelColumnStyleNamesPrivate(name);
        }

        /// <summary>
        /// This method generates a series of names, starting with A, then going to B and so
        /// on. After the name Z has been reached, the next names are consecutively AA, AB,
        /// AC etc. This method will check with the items in the list, if any item exists with the
        /// same name, then it will continue generating the next name in the series. If it is not
        /// in the list, then it will return the generated name. This series is called after the
        /// column style by Microsoft Excel
        /// </summary>
        /// <returns>
        /// The next available name based on excel column name series.
        /// </returns>
        public string GenerateExcelColumnStyleNames()
        {
            // Starts from 'A', the successor of an empty name, and steps through the series until
            // no item uses the name, ignoring case in the current culture. Example: items named
            // 'A' and 'b' give 'C'.
            string newName = this.GenerateExcelColumnStyleNamesPrivate(string.Empty);
            while (this.Any(obj => string.Compare(obj.Name, newName, true) == 0))
            {
                newName = this.GenerateExcelColumnStyleNamesPrivate(newName);
            }

            return newName;
        }

        /// <summary>
        /// Generates a series of names consecutively in alphabetical order after the column style in Excel.
        /// </summary>
        /// <param name="name">Last generated name.</param>
        /// <returns>Next name in the excel series after the last generated name.</returns>
        private string GenerateExcelColumnStyleNamesPrivate(string name)
        {
            var temp = new System.Text.StringBuilder(name);
            var index = temp.Length - 1;
            // Trailing 'Z' characters roll over to 'A', like a carry in addition. Example: for
            // 'AZ' the last position becomes 'A' and the 'A' before it is incremented, giving
            // 'BA'.
            for (; index >= 0 && temp[index] == 'Z'; index--)
            {
                temp[index] = 'A';
            }

            if (index == -1)
            {
                // If every character was 'Z', or the name was empty, a new 'A' is added in front:
                // 'ZZ' gives 'AAA' and an empty name gives 'A'.
                temp.Insert(0, 'A');
            }
            else
            {
                // The rightmost character that is not 'Z' moves to the next character code, e.g.
                // 'AB' gives 'AC'.
                temp[index]++;
            }

            return temp.ToString();
        }

    }

    /// <summary>
    /// Represents a parent object with only one member.
    /// </summary>
    /// <typeparam name="C">Type of a child.</typeparam>
    /// <typeparam name="P">Type of parent.</typeparam>
    internal abstract class DomainObjectSingleChildBase<C, P>
        where C : ProjectDomainObjectBase
        where P : ProjectDomainObjectBase
    {
        /// <summary>
        /// This is the default name of the child when created.
        /// </summary>
        private string defaultName;

        /// <summary>
        /// This is the list containing the child.
        /// </summary>
        private DomainObjectLimitedListBase<C, P> childContainer;

        /// <summary>
        /// Property changed handler.
        /// </summary>
        private readonly System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// Performs a fetch for the child.
        /// </summary>
        public abstract void Fetch();

        /// <summary>
        /// Initializes a new instance of the DomainObjectSingleChildBase class.
        /// </summary>
        /// <param name="owner">this is owner (parent) of the child.</param>
        /// <param name="defaultName">default name of the child.</param>
        protected DomainObjectSingleChildBase(P owner, string defaultName)
        {
            // The single child lives in a limited list with room for one item and no list name. A
            // second Set while a child is held therefore hits the capacity exception.
            this.childContainer = new DomainObjectLimitedListBase<C, P>(owner, null, 1);
            this.defaultName = defaultName;
        }

        /// <summary>
        /// Initializes a new instance of the DomainObjectSingleChildBase class.
        /// </summary>
        /// <param name="owner">this is owner (parent) of the child.</param>
        /// <param name="defaultName">default name of the child.</param>
        /// <param name="propertyChangedHandler">property changed handler.</param>
        protected DomainObjectSingleChildBase(P owner, string defaultName, System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler)
            : this(owner, defaultName)
        {
            // The handler is attached to each child passed to Set, and it is detached in Clear
            // before the child is deleted.
            this.propertyChangedHandler = propertyChangedHandler;
        }

        /// <summary>
        /// Gets the default name of the child.
        /// </summary>
        protected string DefaultName
        {
            get { return this.defaultName; }
        }

        /// <summary>
        /// Gets the child of the object.
        /// </summary>
        public virtual C Value
        {
            get
            {
                // Returns null when no child is held.
                if (this.childContainer.Count == 1)
                {
                    return this.childContainer[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the owner of the child.
        /// </summary>
        public P Owner
        {
            // The owner is the container's list owner, fixed at construction.
            get { return this.childContainer.OwnerOfTheList; }
        }

        /// <summary>
        /// Sets the child to the provided one.
        /// </summary>
        /// <param name="child">
        /// New child of the object.
        /// </param>
        public virtual void Set(C child)
        {
            // Setting null clears the current child instead of storing anything.
            if (child == null)
            {
                this.Clear();
                return;
            }

            // Adding goes through the normal list insert path, which gives the child this owner
            // and raises ItemAdded. It throws if a child is already held.
            this.childContainer.Add(child);
            if (this.propertyChangedHandler != null)
            {
                // Value is read after the Add, so the handler is attached to the child that is now
                // in the container.
                this.Value.PropertyChanged += this.propertyChangedHandler;
            }
        }

        /// <summary>
        /// Replaces the current child with the new one.
        /// </summary>
        /// <param name="child">
        /// New child of the object.
        /// </param>
        public virtual void Replace(C child)
        {
            // Replace depends on Clear taking the old child out of the container through Delete.
            // If the old child stays, the following Set throws because the capacity is one.
            this.Clear();
            this.Set(child);
        }

        /// <summary>
        /// Clears the child.
        /// </summary>
        /// <param name="deleteDescendants">
        /// Whether to delete the descenedants of the child.
        /// </param>
        internal void Clear(bool deleteDescendants)
        {
            if (this.Value != null)
            {
                // The handler is detached first, so notifications raised while the child is
                // deleted do not reach it.
                this.Value.PropertyChanged -= this.propertyChangedHandler;
                // The caller decides whether descendants are deleted; nothing happens when there
                // is no child.
                this.Value.Delete(deleteDescendants);
            }
        }

        /// <summary>
        /// Clears the child.
        /// </summary>
        public void Clear()
        {
            // The public form keeps descendants by passing false.
            this.Clear(false);
        }
    }
}
