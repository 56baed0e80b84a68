/*
 * Row container for the tree list. It turns keyboard, mouse and focus input into expand, collapse,
 * selection and focus moves between nodes. It also forwards its own IsExpanded and ItemsSource
 * values to the ExtendedListBoxTreeItemData in its DataContext. Those forwards are queued on the
 * dispatcher, IsExpanded at DataBind priority and ItemsSource at Background priority, so the data
 * node is updated after the property change returns, and the DataContext is checked again when the
 * queued work runs. Moving to another node goes through that node's ParentTree and its container
 * generator. Selection by focus or mouse is gated by CanSelect and by the owning tree's
 * CanSelectItemOnExpandCollapse.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Represents the item container of an ExtendedListBoxTree.
    /// </summary>
    public class ExtendedListBoxTreeItem : ListBoxItem
    {
        /// <summary>
        /// Nullable, so the initial unset state can be told apart from a real expand or collapse;
        /// the change callback relies on that.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(
                "IsExpanded",
                typeof(bool?),
                typeof(ExtendedListBoxTreeItem),
                new UIPropertyMetadata((bool?)null, new PropertyChangedCallback(IsExpandedPropertyChanged)));

        /// <summary>
        /// When true, every expand or collapse after the first value also selects and focuses the
        /// row.
        /// </summary>
        public static readonly DependencyProperty IsSelectionRequiredOnExpansionProperty =
            DependencyProperty.Register(
                "IsSelectionRequiredOnExpansion",
                typeof(bool),
                typeof(ExtendedListBoxTreeItem),
                new UIPropertyMetadata(true));

        /// <summary>
        /// When false, the row is not selected by clicks, by right-clicks or by gaining focus.
        /// </summary>
        public static readonly DependencyProperty CanSelectProperty =
            DependencyProperty.Register(
                "CanSelect",
                typeof(bool),
                typeof(ExtendedListBoxTreeItem),
                new UIPropertyMetadata(true));

        /// <summary>
        /// Registered under the name Mode, which matches the CLR property, although the field is
        /// named OperationModeProperty.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty =
            DependencyProperty.Register(
                "Mode",
                typeof(ModelViewModes),
                typeof(ExtendedListBoxTreeItem),
             new UIPropertyMetadata(ModelViewModes.View, new PropertyChangedCallback(ModePropertyChangedCallback)));

        public static readonly DependencyProperty ShowExpandCollapseIconProperty =
            DependencyProperty.Register(
                "ShowExpandCollapseIcon",
                typeof(bool),
                typeof(ExtendedListBoxTreeItem),
                new UIPropertyMetadata(true));

        /// <summary>
        /// Also changes Left-arrow handling: when false, Left never collapses the row and always
        /// moves focus to the parent node.
        /// </summary>
        public static readonly DependencyProperty ShowExpandCollapseIconForRootNodeProperty =
            DependencyProperty.Register(
                "ShowExpandCollapseIconForRootNode",
                typeof(bool),
                typeof(ExtendedListBoxTreeItem),
                new UIPropertyMetadata(true));

        /// <summary>
        /// The tree writes this after a deferred focus, based on the parent node's HasChild.
        /// </summary>
        public static readonly DependencyProperty ShowDottedLineForNodeHaveNextSiblingProperty =
             DependencyProperty.Register(
                 "ShowDottedLineForNodeHaveNextSibling",
                 typeof(bool),
                 typeof(ExtendedListBoxTreeItem),
                 new UIPropertyMetadata(true));

        /// <summary>
        /// Changes are passed on to the data node's ItemSource, which wraps the collection and
        /// watches it to keep HasChild current.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
            "ItemsSource",
            typeof(ICollection),
            typeof(ExtendedListBoxTreeItem),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnItemSourceChanged)));

        /// <summary>
        /// Gets the data source.
        /// </summary>
        private ExtendedListBoxTreeItemData DataSource
        {
            get
            {
                return this.DataContext as ExtendedListBoxTreeItemData;
            }
        }

        /// <summary>
        /// Gets or sets the level of the container in the tree.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExtendedListBoxTreeItem"/> is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expanded; otherwise, <c>false</c>.
        /// </value>
        public Nullable<bool> IsExpanded
        {
            get { return (Nullable<bool>)GetValue(ExtendedListBoxTreeItem.IsExpandedProperty); }
            set { SetValue(ExtendedListBoxTreeItem.IsExpandedProperty, value); }
        }

        private static void IsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedListBoxTreeItem item = d as ExtendedListBoxTreeItem;

            if (item != null && item.DataSource != null)
            {
                // OldValue is null only for the first value after the null default, so setting the
                // initial state does not take selection or focus.
                if (item.IsSelectionRequiredOnExpansion && e.OldValue != null)
                {
                    item.IsSelected = true;
                    item.Focus();
                }
                
                // Deferred at DataBind priority. DataSource is read again when the action runs
                // because the DataContext can be cleared in between.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    if (item.DataSource != null)
                    {
                        item.DataSource.IsExpanded = (bool)e.NewValue;
                    }
                }), DispatcherPriority.DataBind);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExtendedListBoxTreeItem"/> is IsSelectionRequiredOnExpansion.
        /// </summary>
        /// <value>
        ///   <c>true</c> if IsSelectionRequiredOnExpansion; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectionRequiredOnExpansion
        {
            get { return (bool)GetValue(ExtendedListBoxTreeItem.IsSelectionRequiredOnExpansionProperty); }
            set { SetValue(ExtendedListBoxTreeItem.IsSelectionRequiredOnExpansionProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExtendedListBoxTreeItem"/> is CanSelect.
        /// </summary>
        /// <value>
        ///   <c>true</c> if CanSelect; otherwise, <c>false</c>.
        /// </value>
        public bool CanSelect
        {
            get { return (bool)GetValue(ExtendedListBoxTreeItem.CanSelectProperty); }
            set { SetValue(ExtendedListBoxTreeItem.CanSelectProperty, value); }
        }

        /// <summary>
        /// Gets or sets the operation mode of the item.
        /// </summary>
        public ModelViewModes Mode
        {
            get => (ModelViewModes)GetValue(OperationModeProperty);

            set => SetValue(OperationModeProperty, value);
        }

        private static void ModePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ModelViewModes newValue = (ModelViewModes)e.NewValue;
            ModelViewModes oldValue = (ModelViewModes)e.OldValue;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExtendedListBoxTreeItem"/> is show expand/collapse icon.
        /// </summary>
        /// <value>
        ///   <c>true</c> if show expand/collapse icon; otherwise, <c>false</c>.
        /// </value>
        public bool ShowExpandCollapseIcon
        {
            get { return (bool)GetValue(ExtendedListBoxTreeItem.ShowExpandCollapseIconProperty); }
            set { SetValue(ExtendedListBoxTreeItem.ShowExpandCollapseIconProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExtendedListBoxTreeItem"/> is ShowExpandCollapseIconForRootNode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ShowExpandCollapseIconForRootNode; otherwise, <c>false</c>.
        /// </value>
        public bool ShowExpandCollapseIconForRootNode
        {
            get { return (bool)GetValue(ExtendedListBoxTreeItem.ShowExpandCollapseIconForRootNodeProperty); }
            set { SetValue(ExtendedListBoxTreeItem.ShowExpandCollapseIconForRootNodeProperty, value); }
        }

        public bool ShowDottedLineForNodeHaveNextSibling
        {
            get { return (bool)GetValue(ExtendedListBoxTreeItem.ShowDottedLineForNodeHaveNextSiblingProperty); }
            set { SetValue(ExtendedListBoxTreeItem.ShowDottedLineForNodeHaveNextSiblingProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value for ItemsSource property.
        /// </summary>
        public ICollection ItemsSource
        {
            get { return (ICollection)GetValue(ExtendedListBoxTreeItem.ItemsSourceProperty); }
            set { SetValue(ExtendedListBoxTreeItem.ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Same forwarding pattern as IsExpanded, but at Background priority, which is lower than
        /// DataBind, so a child collection queued in the same pass reaches the data node after its
        /// expand state. Each change queues its own assignment with its own NewValue, so several
        /// quick changes are applied in order and the last one wins.
        /// </summary>
        private static void OnItemSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedListBoxTreeItem item = d as ExtendedListBoxTreeItem;

            if (item != null && item.DataSource != null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    if (item.DataSource != null)
                    {
                        item.DataSource.ItemSource = (ICollection)e.NewValue;
                    }
                }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Copies the depth once; the data node's Level has no setter, so the copy cannot go stale
        /// for the same node.
        /// </summary>
        internal virtual void PrepareItem(ExtendedListBoxTreeItemData info)
        {
            this.Level = info.Level;
        }
        /// <summary>
        /// Right on a row that is collapsed or not yet set expands it; on an expanded row it moves
        /// focus to the first child node, if there is one. Both arrows are marked handled so the
        /// containing list does not also act on them. Minus and plus act only while the row element
        /// itself has focus and stay unhandled, so the key keeps routing, as do all other keys.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            ExtendedListBoxTreeItemData dataContext = this.DataContext as ExtendedListBoxTreeItemData;
            switch (e.Key)
            {
                case Key.Right:
                    e.Handled = true;
                    if (this.IsExpanded == null || this.IsExpanded == false)
                    {
                        this.IsExpanded = true;
                    }
                    else if (dataContext.TreeDataChildren.Count > 0)
                    {
                        this.ChangeFocus(dataContext.TreeDataChildren[0]);
                    }
                    break;
                case Key.Left:
                    e.Handled = true;
                    // An expanded row with children collapses and stops here only when this flag
                    // is true.
                    if (this.ShowExpandCollapseIconForRootNode)
                    {
                        if (this.IsExpanded.HasValue)
                        {
                            if (this.IsExpanded.Value && dataContext.HasChild)
                            {
                                this.IsExpanded = false;
                                break;
                            }
                        }
                    }

                    // Reached when the row is collapsed, has no children, or the root-node flag is
                    // off. A root node has no ParentData, so focus stays where it is.
                    if (dataContext.ParentData != null)
                    {
                        this.ChangeFocus(dataContext.ParentData);
                    }
                    break;
                case Key.Subtract:
                case Key.OemMinus:
                    if (this.IsFocused)
                    {
                        this.IsExpanded = false;
                    }
                    break;
                case Key.Add:
                case Key.OemPlus:
                    if (this.IsFocused)
                    {
                        this.IsExpanded = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Focus moves only when the target node already has a realized container; for an
        /// off-screen node in a virtualized list there is none, and the call does nothing. Focusing
        /// the container runs its OnGotFocus, which selects it when CanSelect is true.
        /// </summary>
        private void ChangeFocus(ExtendedListBoxTreeItemData node)
        {
            ExtendedListBoxTree treeBox = node.ParentTree;
            if (treeBox != null)
            {
                ExtendedListBoxTreeItem container = treeBox.ItemContainerGenerator.ContainerFromItem(node) as ExtendedListBoxTreeItem;
                if (container != null)
                {
                    container.Focus();
                }
            }
        }

        /// <summary>
        /// Decides selection before the ListBox handles the press. The row is selected when the
        /// press did not come through a ToggleButton, or when the owning tree allows selection on
        /// expand and collapse. Example: with CanSelectItemOnExpandCollapse false, a click on a
        /// ToggleButton in the row leaves selection as it was, while a click elsewhere in the row
        /// selects it. Rows that are already selected are left as they are, and base handling
        /// always runs afterwards.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            var newSelectedItem = UtilityFunctions.FindParent<ExtendedListBoxTreeItem>(e.OriginalSource as DependencyObject);
            if (newSelectedItem != null && newSelectedItem.CanSelect)
            {
                var parentExtendedListBoxTree = UtilityFunctions.FindParent<ExtendedListBoxTree>(e.OriginalSource as DependencyObject);
                var toggleButton = UtilityFunctions.FindParent<ToggleButton>(e.OriginalSource as DependencyObject);

                bool canSelectTreeItem = (parentExtendedListBoxTree != null && parentExtendedListBoxTree.CanSelectItemOnExpandCollapse) || toggleButton == null;
                if (canSelectTreeItem && !newSelectedItem.IsSelected)
                {
                    newSelectedItem.IsSelected = true;
                    // A ListBoxItem that FindVisualChild returns from inside this row's visuals is
                    // selected too.
                    ListBoxItem lbi = UtilityFunctions.FindVisualChild<ListBoxItem>(newSelectedItem, false);
                    if (lbi != null)
                    {
                        lbi.IsSelected = true;
                    }
                }
            }

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Applies the same rule on right-button release, so the row under the pointer becomes
        /// selected. Unlike the left press, it sets IsSelected even when the row is already
        /// selected, and it does not touch ListBoxItems inside the row.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            var containerItem = UtilityFunctions.FindParent<ExtendedListBoxTreeItem>(e.OriginalSource as DependencyObject);
            if (containerItem != null && containerItem.CanSelect)
            {
                var parentExtendedListBoxTree = UtilityFunctions.FindParent<ExtendedListBoxTree>(e.OriginalSource as DependencyObject);
                var toggleButton = UtilityFunctions.FindParent<ToggleButton>(e.OriginalSource as DependencyObject);

                bool canSelectTreeItem = (parentExtendedListBoxTree != null && parentExtendedListBoxTree.CanSelectItemOnExpandCollapse) || toggleButton == null;

                if (canSelectTreeItem)
                {
                    containerItem.IsSelected = true;
                }
            }

            base.OnPreviewMouseRightButtonUp(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            //This check is needed because we have keyboard navigation. Up/Down arrow keys navigate between nodes. 
            //If the current node in focus is "ITEM", and if the next node in the tree "DEVICE" is not selectable, 
            //then dont allow to set the focus.
            if (CanSelect)
            {
                // Selecting on focus is what makes keyboard moves through ChangeFocus change the
                // selection as well; when CanSelect is false, the base focus handling is skipped
                // too.
                this.IsSelected = true;
                base.OnGotFocus(e);
            }
        }
    }
}
