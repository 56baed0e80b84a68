/*
 * Turns a hierarchical data source into a flat ListBox whose rows are ExtendedListBoxTreeItemData
 * nodes, each holding its data object, depth, expand state and child collection. Whatever is
 * assigned to ItemsSource is coerced into an ExtendedListBoxTreeItemsSource wrapper owned by the
 * tree, and changing the hierarchical selector makes that wrapper initialize again. Rows are
 * realized as ExtendedListBoxTreeItem containers. A node's HasChild follows its child collection
 * through a CollectionChanged subscription that moves whenever ItemSource is replaced and is
 * dropped on Dispose. A focus request for a row that has no container yet waits in one pending
 * field until the container generator reports that containers were generated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedListBoxTree : ListBox
    {
        public static readonly DependencyProperty ShowDottedLineForRootNodeProperty =
            DependencyProperty.Register(
                "ShowDottedLineForRootNode",
                typeof(bool),
                typeof(ExtendedListBoxTree),
                new UIPropertyMetadata(true));

        /// <summary>
        /// The wrapper that backs ItemsSource. It is replaced on every ItemsSource assignment and
        /// stays null until the first one, which is why the selector callback checks it.
        /// </summary>
        private ExtendedListBoxTreeItemsSource _itemsSourceCollection;

        /// <summary>
        /// Node waiting to be focused once its container exists. Non-null also means the
        /// StatusChanged handler is attached, so the two are set and cleared together.
        /// </summary>
        private ExtendedListBoxTreeItemData _pendingFocusElement;

        public bool ShowDottedLineForRootNode
        {
            get => (bool)GetValue(ShowDottedLineForRootNodeProperty);

            set => SetValue(ShowDottedLineForRootNodeProperty, value);
        }

        /// <summary>
        /// When the selector changes, the current wrapper initializes again with the new selector
        /// in place. Before any ItemsSource has been set there is no wrapper, so the change is only
        /// stored.
        /// </summary>
        private static void ItemSourceSelectorChange(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ExtendedListBoxTree treeBox = d as ExtendedListBoxTree;
            if (treeBox._itemsSourceCollection != null)
            {
                treeBox._itemsSourceCollection.IntializeItemsSource();
            }
        }

        public static readonly DependencyProperty HierarchialItemSourceSelectorProperty = DependencyProperty.Register(
            "HierarchialItemSourceSelector",
            typeof(EntendedListBoxHierarchialItemsSourceSelector),
            typeof(ExtendedListBoxTree),
            new PropertyMetadata(null, new PropertyChangedCallback(ItemSourceSelectorChange)));

        public EntendedListBoxHierarchialItemsSourceSelector HierarchialItemSourceSelector
        {
            get => (EntendedListBoxHierarchialItemsSourceSelector)GetValue(HierarchialItemSourceSelectorProperty);

            set => SetValue(HierarchialItemSourceSelectorProperty, value);
        }

        /// <summary>
        /// When false, a mouse press that comes through a ToggleButton inside a row does not select
        /// that row; the row containers' mouse handlers apply this rule.
        /// </summary>
        public static readonly DependencyProperty CanSelectItemOnExpandCollapseProperty = DependencyProperty.Register(
          "CanSelectItemOnExpandCollapse",
          typeof(bool),
          typeof(ExtendedListBoxTree),
          new UIPropertyMetadata(true));

        public bool CanSelectItemOnExpandCollapse
        {
            get => (bool)GetValue(CanSelectItemOnExpandCollapseProperty);

            set => SetValue(CanSelectItemOnExpandCollapseProperty, value);
        }

        /// <summary>
        /// Replaces the ItemsSource metadata for this type only. The method binds as the
        /// CoerceValueCallback, so every value assigned to ItemsSource passes through
        /// ExtendedListBoxTreeItemsSourceChanged, and the wrapper it returns becomes the effective
        /// value.
        /// </summary>
        static ExtendedListBoxTree()
        {
            ItemsControl.ItemsSourceProperty.OverrideMetadata(typeof(ExtendedListBoxTree), new FrameworkPropertyMetadata(null, ExtendedListBoxTreeItemsSourceChanged));
        }

        /// <summary>
        /// Only the ContainersGenerated state is acted on. If the pending node still has no
        /// container, for example because it is not yet in the realized range, the handler stays
        /// attached and tries again on the next status change. Once found, the container is focused
        /// and its line flag refreshed, and then the pending node and the subscription are cleared
        /// together.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                if (_pendingFocusElement != null)
                {
                    ExtendedListBoxTreeItem lbi = ItemContainerGenerator.ContainerFromIndex(Items.IndexOf(_pendingFocusElement)) as ExtendedListBoxTreeItem;

                    if (lbi != null)
                    {
                        lbi.Focus();
                        ShowHideDottedLineInTreeViewItem(_pendingFocusElement);
                        _pendingFocusElement = null;
                        ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                    }
                }
            }
        }

        /// <summary>
        /// The coerce callback clears the previous wrapper, then builds and initializes a fresh one
        /// for the new value and returns it, so the base ListBox only ever sees the wrapper. A null
        /// assignment is wrapped too; only a target that is not a tree yields null.
        /// </summary>
        private static object ExtendedListBoxTreeItemsSourceChanged(DependencyObject d, object baseValue)
        {
            object value = null;
            ExtendedListBoxTree treeBox = d as ExtendedListBoxTree;
            if (treeBox != null)
            {
                if (treeBox._itemsSourceCollection != null)
                {
                    treeBox._itemsSourceCollection.ClearExistingCollection();
                }

                treeBox._itemsSourceCollection = new ExtendedListBoxTreeItemsSource(baseValue as IEnumerable, treeBox);
                treeBox._itemsSourceCollection.IntializeItemsSource();
                value = treeBox._itemsSourceCollection;
            }

            return value;
        }

        /// <summary>
        /// Records the node and asks the ListBox to scroll to it; the focusing itself happens later
        /// in ItemContainerGenerator_StatusChanged. A second request before the first completes
        /// only replaces the pending node, and the handler is subscribed only on the first request,
        /// so it is never attached twice.
        /// </summary>
        private void ScrollItemIntoView(ExtendedListBoxTreeItemData item)
        {
            bool hasAlreadyAPendtingMove = _pendingFocusElement != null;

            _pendingFocusElement = item;
            ScrollIntoView(_pendingFocusElement);

            if (!hasAlreadyAPendtingMove)
            {
                ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }
        }

        /// <summary>
        /// Sets the container's flag from the parent node: false when the parent's HasChild is
        /// true, and true otherwise. Root nodes, which have no ParentData, and nodes without a
        /// realized container are left unchanged.
        /// </summary>
        private void ShowHideDottedLineInTreeViewItem(ExtendedListBoxTreeItemData item)
        {
            var parentData = _itemsSourceCollection.GetParent(item);
            ExtendedListBoxTreeItem container = ItemContainerGenerator.ContainerFromIndex(_itemsSourceCollection.IndexOf(item)) as ExtendedListBoxTreeItem;
            if (parentData != null && container != null)
            {
                if (parentData.HasChild)
                {
                    container.ShowDottedLineForNodeHaveNextSibling = false;
                }
                else
                {
                    container.ShowDottedLineForNodeHaveNextSibling = true;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtendedListBoxTreeItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ExtendedListBoxTreeItem;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // If items are very huge and not blocked by notification "Please Wait", could cause some performance penalty for containers generation
            for (int i = e.AddedItems.Count - 1; i >= 0; --i)
            {
                // The bound is checked again on every pass, so if AddedItems shrinks while items
                // are being scrolled into view, indexes that no longer exist are skipped instead
                // of throwing.
                if (i < e.AddedItems.Count)
                {
                    ScrollIntoView(e.AddedItems[i]);
                }
            }
        }
    }

    /// <summary>
    /// Whenever a visual child is added, the panel compares that child's DataContext with the
    /// DataContext of every other FrameworkElement child. If another child already shows an equal
    /// DataContext, it removes all generated containers through the generator.
    /// </summary>
    public class ExtendedVirtualizingStackPanelForListBox : VirtualizingStackPanel
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualAdded != null && visualAdded is FrameworkElement)
            {
                FrameworkElement itemAdded = visualAdded as FrameworkElement;
                // ToList snapshots Children before the scan. Equality uses the added element's
                // DataContext.Equals, so value-equal data objects count as duplicates, while
                // children whose DataContext is null are ignored.
                var hasDuplicateItemsGenerated = Children.OfType<FrameworkElement>().ToList().Any(child => child != itemAdded && child.DataContext != null && itemAdded.DataContext != null && itemAdded.DataContext.Equals(child.DataContext));
                if (hasDuplicateItemsGenerated)
                {
                    var index = Children.IndexOf(itemAdded);
                    //Remove all generated containers.
                    base.ItemContainerGenerator.RemoveAll();
                }
            }
        }
    }


    /// <summary>
    /// One row of the flattened tree. It holds the data object, its depth, expand state, parent
    /// links and the child nodes built for it, and raises PropertyChanged for IsExpanded, HasChild
    /// and ItemSource.
    /// </summary>
    public class ExtendedListBoxTreeItemData : INotifyPropertyChanged, IDisposable
    {
        public const string IsExpandedProperty = "IsExpanded";

        public const string HasChildProperty = "HasChild";

        private object data;

        private int level;

        private bool isExpanded;

        private bool hasChild;

        private ExtendedListBoxTree parentTree;

        private ExtendedListBoxTreeItemData parentData;

        /// <summary>
        /// Stores the child item source
        /// </summary>
        public ICollection itemSource;

        private bool disposed = false;

        /// <summary>
        /// Parent links and level are fixed here. IsExpanded is set through its property, but no
        /// handler can be attached yet, so the initial state is never announced. HasChild stays
        /// false until a child collection is assigned.
        /// </summary>
        public ExtendedListBoxTreeItemData(object dataItem, int itemlevel, bool expanded, ExtendedListBoxTreeItemData parentData, ExtendedListBoxTree parentTree)
        {
            this.parentData = parentData;
            this.parentTree = parentTree;
            this.data = dataItem;
            this.level = itemlevel;
            this.TreeDataChildren = new List<ExtendedListBoxTreeItemData>();
            this.IsExpanded = expanded;
        }

        public ExtendedListBoxTreeItemData ParentData
        {
            get { return this.parentData; }
        }

        /// <summary>
        /// Child nodes built for this node. This list is separate from ItemSource, which holds the
        /// raw child collection, and only this list is walked by GetAllExpandedNodesUnderInTree and
        /// ClearAllTreeDataChildren.
        /// </summary>
        public IList<ExtendedListBoxTreeItemData> TreeDataChildren
        {
            get;
            set;
        }

        public ExtendedListBoxTree ParentTree
        {
            get { return parentTree; }
        }

        public object Data
        {
            get { return this.data; }
        }

        public int Level
        {
            get { return this.level; }
        }

        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.OnPropertyChanged(ExtendedListBoxTreeItemData.IsExpandedProperty);
                }
            }
        }

        /// <summary>
        /// Replacing the source detaches the handler from the old wrapper and disposes it if it is
        /// a CompositeObservableCollection. The new value is then wrapped in a fresh
        /// CompositeObservableCollection before the handler is reattached. The getter therefore
        /// returns the wrapper, not the collection that was assigned.
        /// </summary>
        public ICollection ItemSource
        {
            get { return itemSource; }
            set
            {
                if (itemSource != value)
                {
                    UnregisterChildCollectionChangeHandler();

                    CompositeObservableCollection oldItemSource = itemSource as CompositeObservableCollection;
                    if(oldItemSource != null)
                    {
                        oldItemSource.Dispose();
                    }
                    itemSource = new CompositeObservableCollection(value);
                    RegisterChildCollectionChangeHandler();

                    // Recomputed right away because no CollectionChanged event will report items
                    // that were already in the new collection.
                    UpdateHasChild();
                    this.OnPropertyChanged("ItemSource");
                }
            }
        }

        public bool HasChild
        {
            get
            {
                return this.hasChild;
            }

            set
            {
                if (this.hasChild != value)
                {
                    this.hasChild = value;
                    this.OnPropertyChanged(ExtendedListBoxTreeItemData.HasChildProperty);
                }
            }
        }

        public override string ToString()
        {
            return $"{this.Data}";
        }

        /// <summary>
        /// Collects the descendants that would show below this node, depth-first in display order,
        /// without the node itself. A collapsed node yields an empty list. A collapsed child is
        /// still listed, but its own children are not. Example: expanded A with children B
        /// (expanded, child D) and C (collapsed, child E) gives [B, D, C].
        /// </summary>
        internal IList<ExtendedListBoxTreeItemData> GetAllExpandedNodesUnderInTree()
        {
            List<ExtendedListBoxTreeItemData> expandedNodes = new List<ExtendedListBoxTreeItemData>();
            if (this.IsExpanded)
            {
                foreach (ExtendedListBoxTreeItemData childNode in this.TreeDataChildren)
                {
                    expandedNodes.Add(childNode);
                    expandedNodes.AddRange(childNode.GetAllExpandedNodesUnderInTree());
                }
            }

            return expandedNodes;
        }

        /// <summary>
        /// Recursion runs before the Clear, so every descendant's list is emptied before its
        /// parent's list is.
        /// </summary>
        internal void ClearAllTreeDataChildren()
        {
            foreach (ExtendedListBoxTreeItemData child in this.TreeDataChildren)
            {
                child.ClearAllTreeDataChildren();
            }

            this.TreeDataChildren.Clear();
        }

        private void ChildrenBaseSourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateHasChild();
        }

        /// <summary>
        /// Enumeration stops at the first item, so the cost does not grow with the number of
        /// children. A null or empty source leaves HasChild false.
        /// </summary>
        private void UpdateHasChild()
        {
            this.HasChild = false;
            if (this.itemSource != null)
            {
                foreach (var item in this.itemSource)
                {
                    this.HasChild = true;
                    break;
                }
            }
        }

        /// <summary>
        /// This works on the stored wrapper, so it must run before itemSource is overwritten;
        /// otherwise the handler stays on the old collection.
        /// </summary>
        private void UnregisterChildCollectionChangeHandler()
        {
            if (this.itemSource != null)
            {
                var childCollection = this.itemSource as INotifyCollectionChanged;
                if (childCollection != null)
                {
                    childCollection.CollectionChanged -= this.ChildrenBaseSourceCollection_CollectionChanged;
                }
            }
        }

        private void RegisterChildCollectionChangeHandler()
        {
            if (this.itemSource != null)
            {
                var childCollection = this.itemSource as INotifyCollectionChanged;
                if (childCollection != null)
                {
                    childCollection.CollectionChanged += this.ChildrenBaseSourceCollection_CollectionChanged;
                }
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged

        #region IDisposable
        /// <summary>
        /// Only detaches the child-collection handler; the disposed flag makes repeated calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    UnregisterChildCollectionChangeHandler();
                }

                disposed = true;
            }
        }
        #endregion
    }
}
