/*
 * Turns a ListView into a tree grid. When the DataContext changes, each top-level item (or the
 * DataContext itself if it is not enumerable) becomes a TreeGridControlNode, and
 * ItemTypeChildrenMapCollection names the property that holds each model type's children. Rows is
 * the ItemsSource: a flat list of visible nodes in which each node is followed directly by its
 * expanded descendants. Nodes holds only the top-level nodes. Expanding, collapsing and
 * collection-change notifications splice runs of nodes into or out of Rows. A class-wide routed
 * command opens a checkable menu that shows or hides the hideable columns.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Resources;
    using System.Windows.Threading;


    /// <summary>
    /// The TreeGrid Control class.
    /// </summary>
    public class TreeGridControl : ListView
    {
        #region Public Dependency Properties Declaration

        /// <summary>
        /// Gets or sets the Columns property for Tree grid
        /// </summary>
        public ObservableCollection<GridViewColumn> Columns
        {
            // Columns set in markup are only staging: OnInitialized moves every column into the
            // internal GridView, so the collection is empty afterwards, and columns added later
            // never reach the view.
            get { return (ObservableCollection<GridViewColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NodeIndentSize.
        /// </summary>
        public double NodeIndentSize
        {
            get { return (double)GetValue(NodeIndentSizeProperty); }
            set { SetValue(NodeIndentSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the RowHeight.
        /// </summary>
        public double RowHeight
        {
            get { return (double)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the RowHeight of Header.
        /// </summary>
        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ModelItem Type and their childrens map
        /// </summary>
        public IList ItemTypeChildrenMapCollection
        {
            get { return (IList)GetValue(ItemTypeChildrenMapCollectionProperty); }
            set { SetValue(ItemTypeChildrenMapCollectionProperty, value); }
        }

        #endregion

        #region Internal Properites
        /// <summary>
        /// Gets the dependency property collection for controlling rows of tree view
        /// </summary>
        internal ObservableCollection<TreeGridControlNode> Rows { get; private set; }

        /// <summary>
        /// Gets the NodeCollection property for tree view
        /// </summary>
        public IList<TreeGridControlNode> Nodes { get; private set; }

        /// <summary>
        /// Set by TreeGridControlItem when keyboard navigation targets a row whose container has
        /// not been generated yet. ItemContainerGeneratorStatusChanged consumes it once the
        /// containers exist.
        /// </summary>
        internal TreeGridControlNode PendingFocusNode { get; set; }

        #endregion

        #region Public Members
        /// <summary>
        /// Gets or sets HideCustomizeColumnsLink for Tree grid
        /// </summary>
        public bool HideCustomizeColumnsLink
        {
            get { return (bool)GetValue(HideCustomizeColumnsLinkProperty); }
            set { SetValue(HideCustomizeColumnsLinkProperty, value); }
        }

        /// <summary>
        /// Gets or sets HideHeader for Tree grid
        /// </summary>
        public bool HideHeader
        {
            get { return (bool)GetValue(HideHeaderProperty); }
            set { SetValue(HideHeaderProperty, value); }
        }

        /// <summary>
        /// Gets the CustomizeColumnCommand for Tree Grid.
        /// </summary>
        public static RoutedCommand CustomizeColumnCommand
        {
            get
            {
                // Registered once in the static constructor together with a class-level binding,
                // so every TreeGridControl handles this command without per-instance setup.
                return customizeColumnCommand;
            }
        }

        /// <summary>
        /// Gets the BottonMarginVisibility for Tree grid
        /// </summary>
        public Visibility BottonMarginVisibility
        {
            get { return (Visibility)GetValue(BottonMarginVisibilityProperty); }
            set { SetValue(BottonMarginVisibilityProperty, value); }
        }
        #endregion

        #region Public Dependency Propeties

        /// <summary>
        /// The Columns property helps to set Columns property for the TreeView.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.RegisterAttached(
            "Columns",
            typeof(ObservableCollection<GridViewColumn>),
           typeof(TreeGridControl),
            new PropertyMetadata(new ObservableCollection<GridViewColumn>()));

        /// <summary>
        /// <para>
        /// The ItemTypeChildrenMapCollection represents ModelItem Type and their childrens 
        /// </para>
        /// </summary>
        public static readonly DependencyProperty ItemTypeChildrenMapCollectionProperty = DependencyProperty.RegisterAttached(
            "ItemTypeChildrenMapCollection",
            typeof(IList),
            typeof(TreeGridControl),
            new PropertyMetadata(null, new PropertyChangedCallback(OnItemTypeChildrenMapCollectionChanged)));

        /// <summary>
        /// Gets or sets the NodeIndentSize dependency property
        /// </summary>
        public static readonly DependencyProperty NodeIndentSizeProperty = DependencyProperty.RegisterAttached(
            "NodeIndentSize",
            typeof(double),
            typeof(TreeGridControl),
            new PropertyMetadata((double)19));

        /// <summary>
        /// Gets or sets the RowHeight dependency property
        /// </summary>
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.RegisterAttached(
            "RowHeight",
            typeof(double),
            typeof(TreeGridControl),
            new PropertyMetadata((double)50));

        /// <summary>
        /// Gets or sets the HeaderHeight dependency property
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.RegisterAttached(
            "HeaderHeight",
            typeof(double),
            typeof(TreeGridControl),
            new PropertyMetadata((double)25));

        /// <summary>
        /// Identifies the HideCustomizeColumnsLink dependency property
        /// </summary>
        public static readonly DependencyProperty HideCustomizeColumnsLinkProperty =
            DependencyProperty.Register("HideCustomizeColumnsLink", typeof(bool), typeof(TreeGridControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the HideHeader dependency property
        /// </summary>
        public static readonly DependencyProperty HideHeaderProperty = DependencyProperty.Register("HideHeader", typeof(bool), typeof(TreeGridControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies Margin of the Bottom Row
        /// </summary>
        public static readonly DependencyProperty BottonMarginVisibilityProperty = DependencyProperty.Register("BottonMarginVisibility", typeof(Visibility), typeof(TreeGridControl), new UIPropertyMetadata(Visibility.Visible));

        #endregion

        #region Private Fileds

        /// <summary>
        /// Holds Gridview instance
        /// </summary>
        private GridView gridView;

        /// <summary>
        /// Holds ContextMenu instance
        /// </summary>
        private ContextMenu coloumnCustomizationContextMenu;

        /// <summary>
        /// Holds RoutedCommand instance
        /// </summary>
        private static RoutedCommand customizeColumnCommand;

        #endregion

        #region Ctor.

        /// <summary>
        /// Initializes a new instance of the TreeGridControl class
        /// </summary>
        public TreeGridControl()
        {
            // Generator status changes are watched so that focus can be moved to a row that had no
            // container at the time it was requested.
            ItemContainerGenerator.StatusChanged += new EventHandler(this.ItemContainerGeneratorStatusChanged);
            // The whole node model is rebuilt from the DataContext; Nodes and Rows are first
            // created in this handler, so they stay null until a non-null DataContext arrives.
            this.DataContextChanged += TreeGridControl_DataContextChanged;
            this.gridView = new GridView(); ;
            // One menu instance per control is reused; GenerateContextMenu refills it each time it
            // is opened.
            this.coloumnCustomizationContextMenu = new ContextMenu();
            // Gives each instance its own empty map list, so GetChildren and HasChildren always
            // have a list to filter until a caller supplies one.
            this.SetValue(ItemTypeChildrenMapCollectionProperty, new List<ItemTypeChildrenMap>());
            this.SetValue(ColumnsProperty, new ObservableCollection<GridViewColumn>());

        }

        /// <summary>
        /// Initializes static members of the TreeGridControl class
        /// </summary>
        static TreeGridControl()
        {
            customizeColumnCommand = new RoutedCommand("CustomizeColumnCommand", typeof(TreeGridControl));
            // The handler is static, so OnCustomizeColumn recovers the control instance from the
            // sender.
            CommandManager.RegisterClassCommandBinding(typeof(TreeGridControl), new CommandBinding(CustomizeColumnCommand, new ExecutedRoutedEventHandler(OnCustomizeColumn)));
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Expands or collapses the specified node and updates its child rows.
        /// </summary>
        /// <param name="node">TreeNode to expand or collapse.</param>
        /// <param name="value">true to expand the node; false to collapse it.</param>
        internal void SetIsExpanded(TreeGridControlNode node, bool value)
        {
            // Expanding sets the flag first because ExpandedChildren is empty while the node is
            // collapsed, so CreateChildrenRows would insert nothing. Collapsing drops the rows
            // first, while ExpandedChildren still lists the descendants to remove.
            if (value)
            {
                node.AssignIsExpanded(value);   // ordering is important
                this.CreateChildrenRows(node);
            }
            else
            {
                this.DropChildrenRows(node, false);    // ordering is important
                node.AssignIsExpanded(value);
            }
        }

        /// <summary>
        /// Updates the data items that are represented by child rows according to the data.
        /// </summary>
        /// <param name="node">TreeNode containing children collection.</param>
        private void CreateChildrenRows(TreeGridControlNode node)
        {
            // A node that is not in Rows (for example under a collapsed ancestor) gets no rows;
            // its subtree is inserted later, when that ancestor is expanded.
            if (Rows.IndexOf(node) >= 0)
            {
                // ExpandedChildren is the full depth-first run of visible descendants, not just
                // direct children, so nested subtrees that stayed expanded reappear in one pass.
                IList<TreeGridControlNode> children = node.ExpandedChildren;
                // Descendants go directly under the node in pre-order. Example: a node at row 2
                // with expanded children A (holding A1) and B produces A at 3, A1 at 4 and B at 5.
                int childRowIndex = Rows.IndexOf(node) + 1;

                foreach (TreeGridControlNode treeNode in children)
                {
                    Rows.Insert(childRowIndex, treeNode);
                    ++childRowIndex;
                }
            }
        }

        /// <summary>
        /// Removes the child rows that represents childrenItems.
        /// </summary>
        /// <param name="node">tree node whose children should be dropped.</param>
        /// <param name="removeParent">true to remove tree node itself; false to keep parent.</param>
        internal void DropChildrenRows(TreeGridControlNode node, bool removeParent)
        {
            // Works by position: it assumes the node's expanded descendants occupy the rows right
            // after it, which every insertion path in this control keeps true.
            int index = Rows.IndexOf(node);
            if (index >= 0)
            {
                // The count must be read before the node's expanded flag changes, because
                // ExpandedChildren is recomputed from that flag on every call.
                int count = node.ExpandedChildren.Count;

                // With removeParent the removal starts at the node itself and covers one extra
                // row; otherwise it starts one row lower and the node stays.
                if (removeParent)
                {
                    ++count;    // remove parent
                }
                else
                {
                    ++index;
                }

                // Removing at the same index each time works because each later row shifts up into
                // the freed slot. Example: a node at row 4 with 3 expanded descendants, kept as
                // parent, removes row 5 three times.
                for (int i = 0; i < count; ++i)
                {
                    Rows.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Returns collection of Children of a node
        /// </summary>
        /// <param name="parent">expects tree node parameter to filter its children node</param>
        /// <returns>returns child nodes present in ItemTypeChildrenMapCollection dependency property </returns>
        internal List<IEnumerable> GetChildren(TreeGridControlNode parent)
        {
            // With no map, nodes are built without children, so the tree shows flat rows.
            if (this.ItemTypeChildrenMapCollection == null)
                return new List<IEnumerable>();

            // Matches on the exact runtime type only; a derived model type needs its own entry.
            // Several entries for one type yield several child collections, which the node
            // constructor walks in turn.
            var modelsWithChildren = (from item in this.ItemTypeChildrenMapCollection.OfType<ItemTypeChildrenMap>()
                                      where item.Type == parent.BindingObject.GetType()
                                      select item);

            if (modelsWithChildren != null)
            {
                List<IEnumerable> childrens = new List<IEnumerable>();
                foreach (var model in modelsWithChildren)
                {
                    // Reads the named property by reflection and keeps it only if it is an
                    // IEnumerable; otherwise a null entry is added to the list.
                    childrens.Add(parent.BindingObject.GetType().GetProperty(model.ChildrenProperty).GetValue(parent.BindingObject, null) as IEnumerable);
                }

                return childrens;
            }

            return null;
        }

        /// <summary>
        /// Determines whether a node has any child
        /// </summary>
        /// <param name="parent">expects tree node parameter to find out if it has child nodes present in ItemTypeChildrenMapCollection dependency property </param>
        /// <returns>returns true if parent node present in ItemTypeChildrenMapCollection is present in ItemTypeChildrenMapCollection dependency property </returns>
        internal bool HasChildren(TreeGridControlNode parent)
        {
            bool HasChildren = false;
            if (this.ItemTypeChildrenMapCollection == null)
                return HasChildren;
            // Same type match as GetChildren; the property values are read as IEnumerable so any
            // item in them counts.
            var modelsWithChildren = (from item in this.ItemTypeChildrenMapCollection.OfType<ItemTypeChildrenMap>()
                                      where item.Type == parent.BindingObject.GetType()
                                      select item);

            if (modelsWithChildren != null)
            {
                List<IEnumerable> childrens = new List<IEnumerable>();
                foreach (var model in modelsWithChildren)
                {
                    childrens.Add(parent.BindingObject.GetType().GetProperty(model.ChildrenProperty).GetValue(parent.BindingObject, null) as IEnumerable);
                }

                // True when the matched child collections together hold at least one item.
                // Example: two mapped properties holding 0 and 3 items give true.
                HasChildren = childrens.Any(items => items != null && items.Cast<object>().Any());

            }
            return HasChildren;
        }

        /// <summary>
        /// newly added node is inserted at particular position in tree view
        /// </summary>
        /// <param name="parent">expects a treenode parameter to which nodes should be added</param>
        /// <param name="bindingObject">source on which node is based upon</param>
        /// <param name="indexInSourceCollection">index where node should be added in its ItemsSource</param>
        internal void InsertNewNode(TreeGridControlNode parent, object bindingObject, int indexInSourceCollection)
        {
            // The new node builds its own subtree at once, and its constructor subscribes to that
            // subtree's child collections.
            TreeGridControlNode addedNode = new TreeGridControlNode(this, bindingObject, parent);

            // An index outside the current child range, including -1, appends the node at the end,
            // and the index is corrected to match so the row position below is computed for the
            // last slot.
            if (indexInSourceCollection >= 0 && indexInSourceCollection < parent.Children.Count)
            {
                parent.Children.Insert(indexInSourceCollection, addedNode);
            }
            else
            {
                indexInSourceCollection = parent.Children.Count;
                parent.Children.Add(addedNode);
            }

            // refresh nodes in Rows if node is visible
            if (parent.IsExpanded && parent.IsVisible)
            {
                // The row position is the parent's row plus one, plus one row and all expanded
                // descendants for each earlier sibling. Example: parent at row 3, insert at index
                // 2, child 0 has 1 expanded descendant, child 1 has none: 4 + 2 + 1 = 7.
                int location = Rows.IndexOf(parent) + 1;
                for (int i = 0; i < indexInSourceCollection; ++i)
                {
                    location += parent.Children[i].ExpandedChildren.Count + 1;
                }

                // Only the new node is inserted here. Its own expanded descendants are not added,
                // which matches its initial collapsed state.
                Rows.Insert(location, addedNode);
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Intecepts OnInitialized event of the Tree grid.
        /// </summary>
        /// <param name="e">Holds event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Moves the columns one at a time because a GridViewColumn can belong to only one
            // GridView's column collection.
            while (this.Columns.Count > 0)
            {
                var column = this.Columns.First();
                this.Columns.Remove(column);
                this.gridView.Columns.Add(column);
            }

            // Assigning the view after the columns are in place means the header is built with all
            // of them.
            this.View = this.gridView;

            if (this.coloumnCustomizationContextMenu != null && this.coloumnCustomizationContextMenu.GroupStyle != null)
            {
                // Any existing group styles are replaced by the resource named
                // GroupedCustomizeColumnStyle, looked up from this control's position in the
                // resource tree, so the menu groups its items with that style.
                this.coloumnCustomizationContextMenu.GroupStyle.Clear();
                var groupedCustomizeColumnStyle = (GroupStyle)this.TryFindResource("GroupedCustomizeColumnStyle");
                this.coloumnCustomizationContextMenu.GroupStyle.Add(groupedCustomizeColumnStyle);
            }

        }

        /// <summary>
        /// Returns container "TreeGridControlItem"
        /// </summary>
        /// <returns>custom TreeGridControlItem</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated row is a TreeGridControlItem, which carries the node and handles
            // expand, collapse and keyboard navigation.
            return new TreeGridControlItem();
        }


        /// <summary>
        /// Determines if specified item is instance of custom TreeGridControlItem
        /// </summary>
        /// <param name="item">objects to compare</param>
        /// <returns>Custom TreeGridControlItem</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Lets a TreeGridControlItem placed directly in the items serve as its own row.
            return item is TreeGridControlItem;
        }

        /// <summary>
        /// Wire source object to the TreeViewItem
        /// </summary>
        /// <param name="element">container element</param>
        /// <param name="item">source to wire</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            TreeGridControlItem treeItem = element as TreeGridControlItem;
            TreeGridControlNode node = item as TreeGridControlNode;

            // Items that are not nodes get no preparation at all, so the node's container is
            // always prepared through this branch.
            if (treeItem != null && node != null)
            {
                // Deferred to Render priority so the item's IsExpanded (true by default) is read
                // after the container is set up, for example after template or style values apply.
                // Setting it on the node then expands or collapses the node through SetIsExpanded,
                // which inserts or drops child rows.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)delegate { node.IsExpanded = treeItem.IsExpanded; });
                treeItem.Node = node;
                // The base preparation receives the model object rather than the node, so column
                // bindings in the row evaluate against the model, while the node stays reachable
                // through treeItem.Node.
                base.PrepareContainerForItemOverride(element, node.BindingObject);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Intercepts Event raised when ItemTypeChildrenMapCollection dependency property is modified
        /// </summary>
        /// <param name="d">Identifies DependencyObject properties</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnItemTypeChildrenMapCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for any new non-null list. If a DataContext is already present, the node model
            // is rebuilt at once so existing nodes pick up the new child mapping.
            TreeGridControl treeGridControl = d as TreeGridControl;
            if (treeGridControl != null)
            {
                IList newValue = e.NewValue as IList;
                if (newValue != null)
                {
                    treeGridControl.ItemTypeChildrenMapCollection = newValue;
                    // Passing the same object as old and new value makes the handler unsubscribe
                    // and clear everything, then rebuild from the same DataContext.
                    if (treeGridControl.DataContext != null)
                        treeGridControl.TreeGridControl_DataContextChanged(treeGridControl, new DependencyPropertyChangedEventArgs(TreeGridControl.DataContextProperty, treeGridControl.DataContext, treeGridControl.DataContext));

                }
            }
        }
        /// <summary>
        /// Intercepts Event raised when DataContext dependency property is modified
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private void TreeGridControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Teardown: the old source and every node's child collections are unsubscribed, so
            // stale collections no longer push changes into this control.
            if (e.OldValue != null)
            {
                INotifyCollectionChanged collection = e.OldValue as INotifyCollectionChanged;
                if (collection != null)
                {
                    collection.CollectionChanged -= this.ChildrenChanged;
                }

                foreach (TreeGridControlNode node in this.Nodes)
                {
                    // release all node listeners
                    node.RemoveChildSourceChangeHandler();
                }

                // Clearing Rows also empties the list that is still the ItemsSource, so the view
                // goes blank even if the new value is null.
                this.Nodes.Clear();
                this.Rows.Clear();
            }

            if (e.NewValue != null)
            {
                // Fresh collections are created instead of reusing the cleared ones, and
                // ItemsSource is reassigned below to the new Rows.
                this.Nodes = new List<TreeGridControlNode>();
                this.Rows = new ObservableCollection<TreeGridControlNode>();

                // An enumerable DataContext becomes one root per item. Any other object becomes a
                // single root node.
                if (e.NewValue is IEnumerable)
                {
                    IEnumerable enumerable = e.NewValue as IEnumerable;
                    INotifyCollectionChanged collection = enumerable as INotifyCollectionChanged;
                    if (collection != null)
                    {
                        // Only an observable top-level collection is tracked; changes to a plain
                        // enumerable are not reflected until the DataContext changes again.
                        collection.CollectionChanged += this.ChildrenChanged;
                    }

                    // Roots start collapsed (the node's expanded flag defaults to false), so
                    // initially Rows and Nodes hold the same nodes in the same order.
                    foreach (object item in enumerable)
                    {
                        TreeGridControlNode node = new TreeGridControlNode(this, item);
                        this.Rows.Add(node);
                        this.Nodes.Add(node);
                    }
                }
                else
                {
                    TreeGridControlNode node = new TreeGridControlNode(this, e.NewValue);
                    this.Rows.Add(node);
                    this.Nodes.Add(node);
                }

                // Rows is what the ListView displays; Nodes is kept in parallel to map top-level
                // source indexes to row positions.
                base.ItemsSource = this.Rows;
            }
        }

        /// <summary>
        /// Intercepts Event raised when child collection changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Source indexes from the top-level collection are translated into row positions by
            // RemoveItems and AddItems. A replaced item is handled as removal followed by
            // insertion of a fresh node.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Replace:
                    this.RemoveItems(e.OldStartingIndex, e.OldItems.Count);
                    this.AddItems(e.NewItems, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Add:
                    this.AddItems(e.NewItems, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveItems(e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // A move is handled as removal at the old index followed by insertion of fresh
                    // nodes at the new index, so the moved nodes lose their expanded state.
                    this.RemoveItems(e.OldStartingIndex, e.OldItems.Count);
                    this.AddItems(e.NewItems, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset rebuilds all roots from the sender, which is read as an IList; a
                    // sender that is not an IList leaves the tree empty.
                    this.RemoveItems(0, this.Nodes.Count);
                    this.AddItems(sender as IList, 0);
                    break;
            }
        }

        /// <summary>
        /// Removes items count from node collection and drops child rows.
        /// </summary>
        /// <param name="index">The index from where node should be removed.</param>
        /// <param name="count">count of node should be removed </param>
        private void RemoveItems(int index, int count)
        {
            // The same source index is removed count times, because each removal shifts the
            // following root into that index in Nodes.
            for (; count > 0; --count)
            {
                int rootIndex = index;
                int nodeIndex = 0;

                // The root's row is its index plus the expanded descendants of all earlier roots.
                // Example: roots 0 and 1 have 2 and 0 expanded descendants, removing index 2 gives
                // row 2 + 2 = 4.
                for (int i = 0; i < rootIndex; ++i)
                {
                    nodeIndex += this.Nodes[i].ExpandedChildren.Count;
                }

                // get node for delete to remove all items corresponding to children
                TreeGridControlNode node = this.Rows[nodeIndex + rootIndex];
                node.RemoveChildSourceChangeHandler();
                // The root row goes first; then each of its expanded descendants is removed by
                // reference. ExpandedChildren is read from the node, whose state is unchanged by
                // the removal.
                this.Rows.Remove(node);

                // remove element and all his expanded children
                foreach (TreeGridControlNode child in node.ExpandedChildren)
                {
                    this.Rows.Remove(child);
                }

                // Nodes is updated last, because the row calculation above reads the expanded
                // children of the roots before rootIndex.
                this.Nodes.RemoveAt(rootIndex);
            }
        }

        /// <summary>
        /// Adds collections items to the node.
        /// </summary>
        /// <param name="items">source item to add in node.</param>
        /// <param name="index">index where node are added.</param>

        private void AddItems(IList items, int index)
        {
            if (items != null)
            {
                // The row offset is computed once from the roots before the insertion index; each
                // earlier root accounts for itself plus its expanded descendants. Example: index 2
                // with earlier roots having 1 and 0 expanded descendants gives row 2 + 1 = 3.
                int nodeIndex = index;
                int rowIndex = 0;

                // calculate correct node count to insert item
                for (int i = 0; i < nodeIndex; ++i)
                {
                    rowIndex += this.Nodes[i].ExpandedChildren.Count + 1;
                }

                // New roots are collapsed, so each takes exactly one row.
                foreach (object item in items)
                {
                    TreeGridControlNode node = new TreeGridControlNode(this, item);
                    this.Nodes.Insert(nodeIndex, node);
                    // rowIndex is advanced, so each new root is inserted after the root
                    // inserted before it.
                    this.Rows.Insert(rowIndex, node);
                    ++rowIndex;
                    ++nodeIndex;
                }
            }
        }

        /// <summary>
        /// determine if item container is available and then pass focus onto item
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">EventArgs</param>
        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Only reacts once generation has completed and a focus request is pending; other
            // status changes are ignored.
            if(this.ItemContainerGenerator.Status==GeneratorStatus.ContainersGenerated && this.PendingFocusNode!=null)
            {
                // The container may still be missing, for example when the row is virtualized out
                // of view. The request is dropped either way, so focus is attempted once per
                // request.
                var container = this.ItemContainerGenerator.ContainerFromItem(this.PendingFocusNode) as TreeGridControlItem;
                if (container != null)
                {
                    container.Focus();
                }

                this.PendingFocusNode = null;
            }
        }

        /// <summary>
        /// Event fires when customize columns hyperlink got clicked
        /// </summary>
        /// <param name="sender">Treegridcontrol</param>
        /// <param name="e">RoutedEventArgs</param>
        private static void OnCustomizeColumn(object sender, ExecutedRoutedEventArgs e)
        {
            // The command is bound at class level, so the sender is the control on which the
            // command was executed.
            TreeGridControl sourceArea = sender as TreeGridControl;

            //// Assigning ContextMenu when Customize Hyperlink clicked.
            //// ContextMenu is not assigned in XAML because of its static nature and not able to collapse the contextmenu when focus is lost from it.
            Hyperlink hyperlink = e.OriginalSource as Hyperlink;
            // The menu is attached to the hyperlink at runtime so it belongs to this instance and
            // can close when focus leaves it; when the command comes from any other source, the
            // menu still opens, just without being attached to it.
            if (hyperlink != null)
            {
                hyperlink.SetValue(FrameworkElement.ContextMenuProperty, sourceArea.coloumnCustomizationContextMenu);
            }

            // The items are rebuilt on every open so the checked states and column indexes match
            // the current columns.
            sourceArea.GenerateContextMenu();
            sourceArea.coloumnCustomizationContextMenu.IsOpen = true;
        }


        /// <summary>
        ///  Genertes ContextMenu for columns which equals Items to be added in ContextMenu.
        /// </summary>
        private void GenerateContextMenu()
        {
            // The old source is detached first so the menu does not keep showing stale items while
            // the new list is built.
            this.coloumnCustomizationContextMenu.ItemsSource = null;

            List<GroupedMenuItem> items = new List<GroupedMenuItem>();
            GridView gridView = this.View as GridView;

            // Loops over the columns currently in the view, so a column's menu position follows
            // its current place in the header.
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                TreeGridColumn treeGridColumn = gridView.Columns[i] as TreeGridColumn;
               
                // Only TreeGridColumn instances with CanHide set get a menu entry; all other
                // columns can never be hidden through this menu.
                if (treeGridColumn != null && treeGridColumn.CanHide)
                {
                    // Tag stores the column's index in the GridView so the click handler can find
                    // the column again.
                    GroupedMenuItem item = new GroupedMenuItem();
                    items.Add(item);

                    //// To retrieve the column index when ContextMenu item clicked.
                    item.Tag = i;

                    //// Consumes Setter property if Header is null for manual assignment.
                    //// Writes more code, to avoid excess memory allocation of control for accessing Header.
                    if (treeGridColumn.Header != null)
                    {
                        item.Header = treeGridColumn.Header;
                    }
                    else if (treeGridColumn.HeaderContainerStyle != null)
                    {
                        // When Header is null, the menu text comes from the Content setter of the
                        // column's HeaderContainerStyle; a binding is applied to the menu item,
                        // anything else is copied as a plain value.
                        foreach (Setter setter in treeGridColumn.HeaderContainerStyle.Setters)
                        {
                            if (setter.Property.Name == "Content")
                            {
                                if (setter.Value is BindingBase)
                                {
                                    BindingOperations.SetBinding(item, MenuItem.HeaderProperty, setter.Value as BindingBase);
                                }
                                else
                                {
                                    item.Header = setter.Value;
                                }
                            }
                        }
                    }
                    // Checkable items toggle IsChecked themselves before Click is raised, so the
                    // handler reads the new state.
                    item.IsCheckable = true;
                    item.IsChecked = treeGridColumn.IsVisible;
                    item.Click += new RoutedEventHandler(TreeGridColumnSelectorMenuItem_Click);
                    // Keeps the menu open after each click so several columns can be toggled in
                    // one visit.
                    item.StaysOpenOnClick = true;
                }
            }

            this.coloumnCustomizationContextMenu.ItemsSource = items;
        }

        /// <summary>
        /// Intercepts the event when ContextMenu item gets clicked.
        /// </summary>
        /// <param name="sender">Event sender which is ContexMenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TreeGridColumnSelectorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The stored column index is applied to the current view, relying on the columns
            // staying in the same order while the menu is open.
            GroupedMenuItem menuItem = e.Source as GroupedMenuItem;
            int itemIndex = (int)menuItem.Tag;
            (((View as GridView).Columns.ElementAt(itemIndex)) as TreeGridColumn).IsVisible = menuItem.IsChecked;
        }
        #endregion
    }
}
