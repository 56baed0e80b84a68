/*
 * Flattens a hierarchical source into one observable list of ExtendedListBoxTreeItemData wrappers
 * in display order: each row is followed directly by the rows of its shown descendants, and Level
 * gives its depth. IntializeItemsSource builds the top level from the base collection. After that,
 * IsExpanded and ItemSource changes on wrappers insert or remove descendant rows, and
 * collection-changed events from observed source collections become inserts, removals and moves at
 * the matching flat index. expandedSourceCollections records which data objects currently show
 * their children, and every add, remove and collapse path reads it. ClearExistingCollection must
 * run before the source is replaced, so the old structure's subscriptions are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedListBoxTreeItemsSource : ObservableCollection<ExtendedListBoxTreeItemData>
    {
        /// <summary>
        /// Looked up through the service locator on every access rather than stored. Every
        /// subscription passes this list as the subscriber, which is the same key
        /// ClearExistingCollection hands to UnsubscribeAll.
        /// </summary>
        private IUIEventMessenger eventMessenger => Singleton<ServiceLocator>.Instance.GetEventMessenger();
        //value  is the child's collection whose parent is the key.
        private Dictionary<object, IEnumerable> expandedSourceCollections = new Dictionary<object, IEnumerable>();
        /// <summary>
        /// The top-level collection given to the constructor. Its changes find no parent in
        /// expandedSourceCollections, so they are handled as top-level changes.
        /// </summary>
        private IEnumerable baseSourceCollection;
        /// <summary>
        /// Level given to top-level rows; each child row gets its parent's Level + 1.
        /// </summary>
        private const int Parentlevel = 0;
        private ExtendedListBoxTree parentTree;
        /// <summary>
        /// Only stores its arguments: nothing is wrapped or subscribed until IntializeItemsSource
        /// is called.
        /// </summary>
        public ExtendedListBoxTreeItemsSource(IEnumerable newSource, ExtendedListBoxTree parentTree)
        {
            this.parentTree = parentTree;
            baseSourceCollection = newSource;
        }

        /// <summary>
        /// Registers collection changedEventHandler with observable collection.
        /// </summary>
        /// <param name="source">Source.</param>
        private void RegisterCollectionChangedEventHandler(IEnumerable source)
        {
            // Several paths register the same collection again (wrapping, expanding, moving,
            // ItemSource changes), so an unsubscribe always comes before the subscribe.
            UnregisterCollectionChangedEventHandler(source);
            //We are registering only with the observable collections.
            if (source is INotifyCollectionChanged collection)
            {
                eventMessenger.SubscribeToCollectionChange(this, collection, OnSourceCollection_CollectionChanged);
            }
        }

        /// <summary>
        /// Unregisters collection changedEventHandler with observable collection.
        /// </summary>
        /// <param name="source">Source.</param>
        private void UnregisterCollectionChangedEventHandler(IEnumerable source)
        {
            if (source is INotifyCollectionChanged collection)
            {
                eventMessenger.UnsubscribeFromCollectionChange(this, collection, OnSourceCollection_CollectionChanged);
            }
        }

        /// <summary>
        /// Before clearing or removing item from main list clear all child items and remove event handler for those items.
        /// This is required to maintain proper structure and allows proper garbage collection also to stop monitoring objects properties.
        /// </summary>
        /// <param name="item"></param>
        private void UnregisterPropertyChangeEventHandler(ExtendedListBoxTreeItemData item)
        {
            eventMessenger.UnsubscribeFromPropertyChange(this, item, newExtendedListBoxTreeData_PropertyChanged);
            // The wrapper is disposed as well, so it must not be put back into the list or into a
            // TreeDataChildren list afterwards.
            item.Dispose();    
        }

        /// <summary>
        /// when we change source we need to clear existing structure and unregister events.
        /// </summary>
        internal void ClearExistingCollection()
        {
            if (baseSourceCollection != null)
            {
                // The base collection is detached first so that no change event arrives while the
                // rows below are being torn down.
                UnregisterCollectionChangedEventHandler(baseSourceCollection);
            }

            ClearExpandedSourceCollections();
            eventMessenger.UnsubscribeAll(this);
        }

        /// <summary>
        /// Clears the dictionary if any expanded children.
        /// </summary>
        private void ClearExpandedSourceCollections()
        {
            // Enumerates every flat row, including descendant rows, and not only the top-level
            // ones.
            foreach (ExtendedListBoxTreeItemData child in this)
            {
                //clears all sub children
                ClearAllSubChildren(child);
                //Unregisters PropertyChange EventHandler as we are clearing whole list.
                UnregisterPropertyChangeEventHandler(child);
            }

            // Each value is a child collection that was subscribed when its parent was expanded.
            foreach (object key in expandedSourceCollections.Keys)
            {
                //unregister CollectionChangedEventHandler for expanded collections.
                UnregisterCollectionChangedEventHandler(expandedSourceCollections[key]);
            }

            expandedSourceCollections.Clear();
        }

        /// <summary>
        /// Clears all sub children of a particular child that is underneath in tree structure .
        /// </summary>
        /// <param name="child">Child data.</param>
        private void ClearAllSubChildren(ExtendedListBoxTreeItemData child)
        {
            foreach (ExtendedListBoxTreeItemData subchild in child.TreeDataChildren)
            {
                // Depth-first: grandchildren are released before their parent subchild is
                // unsubscribed and disposed.
                ClearAllSubChildren(subchild);
                UnregisterPropertyChangeEventHandler(subchild);
                UnregisterCollectionChangedEventHandler(subchild.itemSource);
            }
            // Emptying the cache means a later expansion of child builds new wrappers instead of
            // reusing these disposed ones.
            child.TreeDataChildren.Clear();
        }

        /// <summary>
        /// Adds the ExtendedListBoxTreeItemData and its child collection in dictonary.
        /// </summary>
        /// <param name="changedItem">Changed item.</param>
        /// <param name="children">Child collection.</param>
        private void AddInExpandedSourceCollections(ExtendedListBoxTreeItemData changedItem, IEnumerable children)
        {
            // Dictionary.Add throws on a key that is already present, so callers check ContainsKey
            // first. Keys are data objects matched by Equals and GetHashCode, so two wrappers with
            // equal Data share one entry.
            expandedSourceCollections.Add(changedItem.Data, children);
        }

        /// <summary>
        /// Removes from dictionary the collection which has to be collapsed.
        /// </summary>
        /// <param name="itemToRemove">Item to remove from dictionary.</param>
        private void RemoveFromExpandedSourceCollections(ExtendedListBoxTreeItemData itemToRemove)
        {
            // A no-op when the item's children are not currently shown.
            if (expandedSourceCollections.ContainsKey(itemToRemove.Data))
            {
                UnregisterCollectionChangedEventHandler(expandedSourceCollections[itemToRemove.Data]);
                expandedSourceCollections.Remove(itemToRemove.Data);
            }
        }

        /// <summary>
        /// Wraps the source item in expanded data.
        /// </summary>
        /// <returns>The source item in expanded data.</returns>
        /// <param name="sourceItem">Source item.</param>
        /// <param name="level">Level.</param>
        /// <param name="isExpanded">If set to <c>true</c> is expanded.</param>
        private ExtendedListBoxTreeItemData WrapSourceItemInExtendedListBoxTreeData(object sourceItem, int level, bool isExpanded, ExtendedListBoxTreeItemData parentData)
        {
            ExtendedListBoxTreeItemData data =
                new ExtendedListBoxTreeItemData(sourceItem, level, isExpanded, parentData, parentTree);

            // The child collection is watched even while the new row is collapsed, so
            // AddOnCollectionChanged hears about its changes and then decides from IsExpanded
            // whether rows are needed.
            RegisterCollectionChangedEventHandler(data.ItemSource);
            eventMessenger.SubscribeToPropertyChange(this, data, newExtendedListBoxTreeData_PropertyChanged);
            return data;
        }

        /// <summary>
        /// Inserts the range of items from source collection.
        /// </summary>
        /// <param name="insertAtIndex">Insert at index.</param>
        /// <param name="collection">Collection.</param>
        /// <param name="level">Level.</param>
        private void InsertRange(int insertAtIndex, IEnumerable collection, int level, IEnumerable sourceCollection)
        {
            // The parent wrapper is found by matching sourceCollection against the expanded
            // collections. It is null for top-level inserts, which have no TreeDataChildren to
            // update.
            ExtendedListBoxTreeItemData parentData = GetWrapper(GetParentFromExpandedCollection(sourceCollection));

            foreach (object obj in collection)
            {
                ExtendedListBoxTreeItemData data = WrapSourceItemInExtendedListBoxTreeData(obj, level, false,parentData);
                if (parentData != null)
                {
                    // Appended at the end of the parent's cache, whatever the item's position in
                    // the source collection.
                    parentData.TreeDataChildren.Add(data);
                }
                Insert(insertAtIndex, data);
                // New rows stay consecutive: with insertAtIndex 4 and two items, they land at rows
                // 4 and 5.
                insertAtIndex++;
            }
        }

        /// <summary>
        /// Adds the on collection changed.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="itemsToAdd">Items to add.</param>
        /// <param name="indexInSourceCollection">Index in source collection.</param>
        private void AddOnCollectionChanged(IEnumerable collection, IList itemsToAdd, int indexInSourceCollection)
        {
            int itemLevel;

            // A collection with no entry in the map is either the base collection or the
            // ItemSource of a wrapper whose children are not recorded as shown.
            object parentItem = GetParentFromExpandedCollection(collection);
            ExtendedListBoxTreeItemData tempItemDataHolder;
            if (parentItem == null)
            {
                tempItemDataHolder = this.FirstOrDefault(data => data.ItemSource == collection);

                if (tempItemDataHolder != null && (tempItemDataHolder.IsExpanded))
                {
                    // An expanded wrapper found this way is recorded now, so later lookups for
                    // this collection find it as the parent.
                    expandedSourceCollections.Add(tempItemDataHolder.Data, collection);
                }
            }
            else
            {
                tempItemDataHolder = GetWrapper(parentItem);
            }

            // Rows are inserted for top-level additions (no wrapper) and for additions under an
            // expanded wrapper. Additions under a collapsed item add nothing, and they appear when
            // it is expanded.
            if (((tempItemDataHolder != null) && tempItemDataHolder.IsExpanded) || tempItemDataHolder == null)
            {
                if (tempItemDataHolder != null)
                {
                    AddExpandedItemChildren(tempItemDataHolder);
                }
                // The new items are already in collection at indexInSourceCollection, which is how
                // GetStartIndex finds their neighbours.
                int insertAtIndex = GetStartIndex(collection, indexInSourceCollection, out itemLevel);
                InsertRange(insertAtIndex, itemsToAdd, itemLevel, collection);
            }
        }

        /// <summary>
        /// Removes the on collection changed.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="itemsToRemove">Items to remove.</param>
        private void RemoveOnCollectionChanged(IEnumerable collection, IList itemsToRemove)
        {

            // Resolved once, before the loop, because every removed item shares this collection's
            // parent.
            ExtendedListBoxTreeItemData parentItem = GetWrapper( GetParentFromExpandedCollection(collection));
            foreach (Object obj in itemsToRemove)
            {
                // GetWrapper returns the first row with equal Data, so removed objects without a
                // row are skipped.
                ExtendedListBoxTreeItemData itemData = GetWrapper(obj);
                if (itemData != null)
                {
                    // Descendant rows are collapsed out first, while the map entry and
                    // TreeDataChildren still describe them.
                    OnItemCollapse(itemData);
                    if (parentItem != null)
                    {
                        parentItem.TreeDataChildren.Remove(itemData);
                    }
                    itemData.ClearAllTreeDataChildren();
                    UnregisterPropertyChangeEventHandler(itemData);
                    UnregisterCollectionChangedEventHandler(itemData.ItemSource);
                    // ObservableCollection throws InvalidOperationException for a change made
                    // during its own CollectionChanged notification. That failure is swallowed
                    // here, and the loop goes on with the remaining items.
                    try
                    {
                        Remove(itemData);
                    }
                    catch(InvalidOperationException)
                    {

                    }

                }
            }
        }

        /// <summary>
        /// Removes all on collection changed.
        /// </summary>
        /// <param name="collection">Collection.</param>
        private void RemoveAllOnCollectionChanged(IEnumerable collection)
        {
            object parentItem = GetParentFromExpandedCollection(collection);
            //We will ignore event trigger for top level items.
            if(parentItem != null)
            {
                ExtendedListBoxTreeItemData parentData = GetWrapper(parentItem);
                if(parentData.TreeDataChildren.Count > 0)
                {
                    // A Reset carries no OldItems, so the rows to remove are rebuilt from the
                    // parent's cached children. They are copied first because
                    // RemoveOnCollectionChanged removes from TreeDataChildren while it runs.
                    List<object> children = new List<object>();
                    for (int i =0; i < parentData.TreeDataChildren.Count;i++)
                    {
                        children.Add(parentData.TreeDataChildren[i].Data);
                    }
                    RemoveOnCollectionChanged(collection, children);
                }
                
            }       
        }

        /// <summary>
        /// Moves the on collection changed.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="itemsToMove">Items to move.</param>
        /// <param name="oldIndex">Old index.</param>
        /// <param name="newIndexinCollection">New indexin collection.</param>
        private void MoveOnCollectionChanged(IEnumerable collection, IList itemsToMove, int oldIndex, int newIndexinCollection)
        {
            if (oldIndex == newIndexinCollection)
            {
                return;
            }

            ExtendedListBoxTreeItemData itemData = null;

            // Only single-item moves are handled. For multi-item moves itemData stays null and the
            // flat list is left unchanged.
            if (itemsToMove.Count == 1)
            {
                //Only first item is used.
                itemData = GetWrapper(itemsToMove[0]);
            }

            if (itemData != null)
            {
                bool isExpanded = itemData.IsExpanded;
                // The item is collapsed so that Move shifts only its own row; its children are
                // inserted again at the new place further down.
                if (itemData.IsExpanded)
                {
                    OnItemCollapse(itemData);
                }

                // The source has already moved, so the neighbour now next to the item gives the
                // target row. For [A,B,C,D] with D moved from 3 to 1, the source becomes
                // [A,D,B,C], index 2 gives B and D takes B's row. For A moved from 0 to 2, the
                // source becomes [B,C,A,D], index 1 gives C and A goes to C's row plus C's shown
                // descendants.
                int newIndex = oldIndex > newIndexinCollection ? newIndexinCollection + 1 : newIndexinCollection - 1;
                int i = 0;

                
                foreach (object obj in collection)
                {
                    if(i == newIndex)
                    {
                        //wrapper at i index in moved collection
                        ExtendedListBoxTreeItemData itemAtIndexData = GetWrapper(obj);
                        //index of wrapper at i in uppermost collection.
                        newIndex = this.IndexOf(itemAtIndexData);
                        if(oldIndex >= newIndexinCollection)
                        {
                            break;
                        }
                        //Calculating all expanded nodes of itemAtIndexData.
                        //That much start index is added to get new possition of  
                        //moved item for uppermost collection.
                        //Because expansion for itemAtIndexData needs to be added.
                        int expandedchildCount = itemAtIndexData.GetAllExpandedNodesUnderInTree().Count;
                        newIndex += expandedchildCount;
                        break;
                    }
                    i++;
                }

                
                // The flat index of the moved row is read again after the collapse, because
                // collapsing can shift rows.
                oldIndex = this.IndexOf(itemData);
                Move(oldIndex, newIndex);

                //parent item index
                object parentItem = GetParentFromExpandedCollection(collection);
                // we also need to change position in parent collection
                if (parentItem != null)
                {
                    ExtendedListBoxTreeItemData parentItemDataWrapper = GetWrapper(parentItem);
                    parentItemDataWrapper.TreeDataChildren.Remove(itemData);
                    int newTreeIndex = newIndexinCollection > 0 ? newIndexinCollection - 1 : newIndexinCollection;
                    parentItemDataWrapper.TreeDataChildren.Insert(newTreeIndex, itemData);
                }

                // The moved item's child collection is registered again before any re-expansion.
                RegisterCollectionChangedEventHandler(itemData.ItemSource);
                if (isExpanded)
                {
                    AddExpandedItemChildren(itemData);
                }
            }
        }

        /// <summary>
        /// Adds the expanded item children.
        /// </summary>
        /// <returns>The expanded item children.</returns>
        /// <param name="changedItem">Changed item.</param>
        private int AddExpandedItemChildren(ExtendedListBoxTreeItemData changedItem)
        {
            // The index just after this item's row. It is returned unchanged when nothing is
            // inserted, which lets recursive calls chain.
            int insertAtIndex = this.IndexOf(changedItem) + 1;

            // Rows are added only when the item is expanded and its children are not already
            // shown, so repeated calls do not duplicate rows.
            if (changedItem.IsExpanded && (!expandedSourceCollections.ContainsKey(changedItem.Data)))
            {
                IEnumerable childItemSource = changedItem.ItemSource;
                if (childItemSource != null)
                {
                    AddInExpandedSourceCollections(changedItem, childItemSource);
                    foreach (object childItem in childItemSource)
                    {
                        // Cached wrappers are matched by reference and reused, so each child keeps
                        // its own IsExpanded state across a collapse and re-expand of the parent.
                        ExtendedListBoxTreeItemData childData = changedItem.TreeDataChildren.
                                                     FirstOrDefault(child => child.Data == childItem);

                        if (childData == null)
                        {
                            childData = WrapSourceItemInExtendedListBoxTreeData(childItem, changedItem.Level + 1, false, changedItem);
                            changedItem.TreeDataChildren.Add(childData);
                        }
                        else
                        {
                            RegisterCollectionChangedEventHandler(childData.ItemSource);
                            // RemoveItemChildren dropped this subscription when the row was
                            // hidden. It is unsubscribed first, then subscribed, so the handler is
                            // attached exactly once.
                            eventMessenger.UnsubscribeFromPropertyChange(this, childData, newExtendedListBoxTreeData_PropertyChanged);
                            eventMessenger.SubscribeToPropertyChange(this, childData, newExtendedListBoxTreeData_PropertyChanged);
                        }

                        Insert(insertAtIndex, childData);
                        // The recursion returns the row after the child's own shown descendants.
                        // For example, parent at row 3 with collapsed X and expanded Y (two shown
                        // children): X goes to 4, Y to 5, Y's children to 6 and 7, and 8 is
                        // returned.
                        insertAtIndex = AddExpandedItemChildren(childData);
                    }
                }

                
                RegisterCollectionChangedEventHandler(changedItem.ItemSource);
            }
            return insertAtIndex;
        }

        /// <summary>
        /// Ons the item collapse.
        /// </summary>
        /// <param name="changedItem">Changed item.</param>
        private void OnItemCollapse(ExtendedListBoxTreeItemData changedItem)
        {
            if (expandedSourceCollections.ContainsKey(changedItem.Data))
            {
                // Rows are removed while the map entry still exists, because RemoveItemChildren
                // checks it.
                RemoveItemChildren(changedItem);
                RemoveFromExpandedSourceCollections(changedItem);
            }
        }

        /// <summary>
        /// Removes the item children.
        /// </summary>
        /// <param name="changedItem">Changed item.</param>
        private void RemoveItemChildren(ExtendedListBoxTreeItemData changedItem)
        {
            if (expandedSourceCollections.ContainsKey(changedItem.Data))
            {
                // Only rows are removed. The wrappers stay in TreeDataChildren without being
                // disposed, ready for reuse by AddExpandedItemChildren.
                foreach (ExtendedListBoxTreeItemData child in changedItem.TreeDataChildren)
                {
                    // Descendants go before the child, depth first, and only children that are
                    // themselves expanded recurse further.
                    RemoveItemChildren(child);
                    try
                    {
                        Remove(child);
                    }
                    catch(InvalidOperationException)
                    {

                    }
                    RemoveFromExpandedSourceCollections(child);
                    UnregisterCollectionChangedEventHandler(child.ItemSource);
                    // Without this subscription, expand or collapse toggles on hidden wrappers are
                    // not handled until the row is shown again.
                    eventMessenger.UnsubscribeFromPropertyChange(this, child, newExtendedListBoxTreeData_PropertyChanged);

                }
            }

        }

        /// <summary>
        /// Gets the start index.
        /// </summary>
        /// <returns>The start index.</returns>
        /// <param name="collection">Collection.</param>
        /// <param name="itemIndex">Item index.</param>
        /// <param name="itemLevel">Item level.</param>
        private int GetStartIndex(IEnumerable collection, int itemIndex, out int itemLevel)
        {
            int next_itemWrapper_treeIndex = itemIndex;
            object previousTreeItem = null, nextTreeItem = null;

            itemLevel = 0;
            int i = 0;
            // Finds the source neighbours just before and just after itemIndex. i stops counting
            // at the following item, so when there is none, i ends as the collection's count.
            foreach (object obj in collection)
            {
                if (i == next_itemWrapper_treeIndex - 1)
                {
                    previousTreeItem = obj;
                }
                else if (i == next_itemWrapper_treeIndex + 1)
                {
                    nextTreeItem = obj;
                    break;
                }
                i++;
            }

            // When a following item exists, the new items take its row index and its Level: for
            // [A,New,C], New is inserted where C's row is.
            if (nextTreeItem != null)
            {
                ExtendedListBoxTreeItemData itemWrapper = GetWrapper(nextTreeItem);
                next_itemWrapper_treeIndex = this.Items.IndexOf(itemWrapper);
                itemLevel = itemWrapper.Level;
            }

            if (nextTreeItem == null)
            {
                // A count of 1 means the new item is the only one. It goes right after the
                // parent's row at the parent's Level + 1. With no parent, IndexOf(null) is -1, so
                // the result is row 0 at level 0.
                if (i == 1)
                {
                    ExtendedListBoxTreeItemData treeItemData = GetWrapper(GetParentFromExpandedCollection(collection));
                    if (treeItemData != null)
                    {
                        itemLevel = treeItemData.Level + 1;
                    }
                    next_itemWrapper_treeIndex = this.Items.IndexOf(treeItemData) + 1;
                }
                else
                {
                    int prevItemIndex = this.Items.IndexOf(GetWrapper(previousTreeItem));
                    itemLevel = this.Items[prevItemIndex].Level;
                    next_itemWrapper_treeIndex = prevItemIndex + 1;
                    // After the previous sibling's row, rows deeper than it are skipped. For
                    // example, previous at row 5, level 1, with rows 6 and 7 at level 2 and row 8
                    // at level 0: the result is 8.
                    for (; next_itemWrapper_treeIndex < this.Items.Count; next_itemWrapper_treeIndex++)
                    {
                        if (this.Items[next_itemWrapper_treeIndex].Level <= itemLevel)
                        {
                            break;
                        }
                    }
                }
            }

            return next_itemWrapper_treeIndex;
        }

        /// <summary>
        /// Gets the parent from expanded collection.
        /// </summary>
        /// <returns>The parent from expanded collection.</returns>
        /// <param name="collection">Collection.</param>
        private object GetParentFromExpandedCollection(IEnumerable collection)
        {
            object item = null;
            if(collection != null)
            {
                // Linear search by value with Equals. Null or unmatched collections give null,
                // which callers treat as top level.
                foreach (object key in expandedSourceCollections.Keys)
                {
                    if (expandedSourceCollections[key].Equals(collection))
                    {
                        item = key;
                        break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Newes the extended list box tree data property changedevent.
        /// </summary>
        /// <returns>The extended list box tree data property changedevent.</returns>
        /// <param name="modelEventArgs">Model event arguments.</param>
        private void newExtendedListBoxTreeData_PropertyChanged(PropertyChangeEventArgs modelEventArgs)
        {
            var updatedSender = modelEventArgs.Sender;
            var propertyEventArgs = modelEventArgs.Value;
            ExtendedListBoxTreeItemData itemsChanged = updatedSender as ExtendedListBoxTreeItemData;
            // The wrapper is read back from the list by position; only property changes from
            // wrappers in this list are expected here.
            itemsChanged = this[this.IndexOf(itemsChanged)];

            if (itemsChanged != null)
            {
                switch (propertyEventArgs.PropertyName)
                {

                    case "IsExpanded":
                        if (itemsChanged.IsExpanded)
                        {
                            AddExpandedItemChildren(itemsChanged);
                        }
                        else
                        {
                            OnItemCollapse(itemsChanged);
                        }
                        break;
                    case "ItemSource":
                        // Rows from the old child source are taken out, the new source is watched,
                        // and rows are added again if the item is expanded.
                        OnItemCollapse(itemsChanged);
                        RegisterCollectionChangedEventHandler(itemsChanged.ItemSource);
                        AddExpandedItemChildren(itemsChanged);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles changes of the observed source collections.
        /// </summary>
        /// <param name="e">E.</param>
        private void OnSourceCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            var collectionChangedArgs = e.Value;
            IEnumerable changedCollection = e.Sender as IEnumerable;

            // Replace and other actions are not handled, so the flat list does not change for
            // them.
            switch (collectionChangedArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddOnCollectionChanged(changedCollection, collectionChangedArgs.NewItems, collectionChangedArgs.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveOnCollectionChanged(changedCollection, collectionChangedArgs.OldItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // NewItems holds the moved item, and the starting indexes give its old and new
                    // positions in the source.
                    MoveOnCollectionChanged(changedCollection, collectionChangedArgs.NewItems, collectionChangedArgs.OldStartingIndex, collectionChangedArgs.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    RemoveAllOnCollectionChanged(changedCollection);
                    break;
                default:
                    break;
            }
        }

        public ExtendedListBoxTreeItemData GetWrapper(object data)
        {
            // Linear search by Equals over all rows; with duplicate equal data the first row in
            // display order wins.
            return this.FirstOrDefault(item => item.Data.Equals(data));
        }
        public ExtendedListBoxTreeItemData GetParent(ExtendedListBoxTreeItemData item)
        {
            ExtendedListBoxTreeItemData parentItem = null;
            int index = this.IndexOf(item);
            // Relies on display order: the nearest earlier row one level up is the parent.
            // Top-level rows return null.
            int currentLevel = this[index].Level - 1;
            if (currentLevel >= 0)
            {
                for (int i = index; i >= 0; i--)
                {
                    if (this[i].Level == currentLevel)
                    {
                        parentItem = this[i];
                        break;
                    }
                }
            }
            return parentItem;
        }

        public void IntializeItemsSource()
        {
            if (baseSourceCollection != null)
            {
                RegisterCollectionChangedEventHandler(baseSourceCollection);
                foreach (Object obj in baseSourceCollection)
                {
                    // Each top-level item is wrapped as collapsed at level 0.
                    ExtendedListBoxTreeItemData data = WrapSourceItemInExtendedListBoxTreeData(obj, Parentlevel, false, null);
                    Add(data);
                    // Returns without change unless the new wrapper reports IsExpanded.
                    AddExpandedItemChildren(data);
                }
            }
        }

    }
}
