/*
 * A tree view item that selects itself on mouse down, right-click and focus, and keeps a flag
 * telling whether it has a next sibling. The flag is computed when the template is applied, and
 * again for the neighbor of an added or removed child in OnItemsChanged, both through
 * HideDottedLineInTreeView. On Loaded it drops the middle column of its template's root grid. It
 * can also keep an item from collapsing and shows a wait cursor while children are generated.
 * Nested items are generated as the same type, so all of this holds at every depth.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class StretchingTreeViewItem : TreeViewItem
    {
        public StretchingTreeViewItem()
        {
            // Hooked here so the grid change runs each time the item is loaded.
            this.Loaded += new RoutedEventHandler(StretchingTreeViewItem_Loaded);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Computed after the template is applied, so a newly created container has the right
            // flag before it is shown.
            HideDottedLineInTreeView(this);
        }

        public ModelViewModes Mode
        {
            get
            {
                return (ModelViewModes)GetValue(OperationModeProperty);
            }
            set
            {
                SetValue(OperationModeProperty, value);
            }
        }

        /// <summary>
        /// Registered under the name Mode, which is the name bindings and styles use; the default
        /// is View.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty =
            DependencyProperty.Register(
                "Mode",
                typeof(ModelViewModes),
                typeof(StretchingTreeViewItem),
                new UIPropertyMetadata(ModelViewModes.View)
            );

        /// <summary>
        /// This dependency property controls whether the expand/collapse icon should be shown or not.
        /// </summary>
        /// <remarks>
        /// TREEVIEW COMMON
        /// </remarks>
        public bool ShowExpandCollapseIcon
        {
            get
            {
                return (bool)(GetValue(ShowExpandCollapseIconProperty));
            }
            set
            {
                SetValue(ShowExpandCollapseIconProperty, value);
            }
        }

        public static readonly DependencyProperty ShowExpandCollapseIconProperty =
            DependencyProperty.Register("ShowExpandCollapseIcon",
            typeof(bool), typeof(StretchingTreeViewItem), new UIPropertyMetadata(true));

        /// <summary>
        /// This dependency property controls whether the expand/collapse icon should be shown or not.
        /// </summary>
        /// <remarks>
        /// TREEVIEW COMMON
        /// </remarks>
        public bool ShowExpandCollapseIconForRootNode
        {
            get
            {
                return (bool)(GetValue(ShowExpandCollapseIconForRootNodeProperty));
            }
            set
            {
                SetValue(ShowExpandCollapseIconForRootNodeProperty, value);
            }
        }

        public static readonly DependencyProperty ShowExpandCollapseIconForRootNodeProperty =
            DependencyProperty.Register("ShowExpandCollapseIconForRootNode",
            typeof(bool), typeof(StretchingTreeViewItem), new UIPropertyMetadata(true));

        /// <summary>
        /// This dependency property controls whether the dotted line should be shown or not.
        /// </summary>
        /// <remarks>
        /// TREEVIEW COMMON
        /// </remarks>
        public bool ShowDottedLineForNodeHaveNextSibling
        {
            get
            {
                return (bool)(GetValue(ShowDottedLineForNodeHaveNextSiblingProperty));
            }
            set
            {
                SetValue(ShowDottedLineForNodeHaveNextSiblingProperty, value);
            }
        }

        public static readonly DependencyProperty ShowDottedLineForNodeHaveNextSiblingProperty =
            DependencyProperty.Register("ShowDottedLineForNodeHaveNextSibling",
            typeof(bool), typeof(StretchingTreeViewItem), new UIPropertyMetadata(true));

        /// <summary>
        /// This raises the KeyDown event.
        /// </summary>
        /// <param name="e">The event data reported to an event handler when a key is pressed while the input focus.</param>
        ///<remarks>
        /// Special case handling for key policy:
        /// The numeric keypad subtract key pressed inside a text box is passed on
        /// as the minus key, so that typing it does not collapse the item.
        ///</remarks>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only the numeric keypad minus typed in a TextBox inside the item is remapped; every
            // other key reaches the base handling unchanged.
            if (e.Key == Key.Subtract && e.OriginalSource is TextBox)
            {
                // The copy keeps the original device, source and timestamp and changes only the
                // key.
                KeyEventArgs temporaryEvent = new(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.OemMinus);

                base.OnKeyDown(temporaryEvent);
                return;
            }

            base.OnKeyDown(e);
        }

        /// <inheritdoc/>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // When a child is added after index 0, the sibling before it may have been the last
            // one and now has a next sibling. Example: adding at index 3 refreshes the container
            // at index 2.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewStartingIndex > 0)
            {
                if (ItemContainerGenerator.ContainerFromIndex(e.NewStartingIndex - 1) is StretchingTreeViewItem selectedContainerElement)
                {
                    HideDottedLineInTreeView(selectedContainerElement);
                }
            }

            // After a removal, the sibling before the removed child may now be the last one.
            // Example: removing index 3 refreshes the container at index 2.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldStartingIndex - 1 >= 0)
            {

                StretchingTreeViewItem selectedContainerElement = ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex - 1) as StretchingTreeViewItem;
                if (selectedContainerElement != null)
                {
                    HideDottedLineInTreeView(selectedContainerElement);
                }

                // If this parent is selected, selection moves to the preceding sibling.
                if (selectedContainerElement != null && IsSelected == true)
                {
                    selectedContainerElement.IsSelected = true;
                }
            }
        }

        //If the item is the last item in the parent item, then do not show the dotted line for that item.
        private void HideDottedLineInTreeView(StretchingTreeViewItem item)
        {
            // Items with no parent StretchingTreeViewItem, such as top-level ones, keep their flag
            // unchanged.
            StretchingTreeViewItem parentItem = UtilityFunctions.FindParent<StretchingTreeViewItem>(item);
            if (parentItem != null)
            {
                // Looks up the container's Header in the parent's Items; a match at the last index
                // means there is no next sibling. With three children, only the one at index 2
                // gets false.
                if (parentItem.Items.IndexOf(item.Header) == parentItem.Items.Count - 1)
                {
                    item.ShowDottedLineForNodeHaveNextSibling = false;
                }
                else
                {
                    item.ShowDottedLineForNodeHaveNextSibling = true;
                }
            }
        }

        void StretchingTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Checks for the template root before touching it, since it exists only once the
            // template is applied.
            if (VisualChildrenCount > 0)
            {
                if (GetVisualChild(0) is Grid dataBindingGrid)
                {
                    // The count check means the column is removed only once: afterwards the grid
                    // has two columns, so later Loaded events leave it alone. Removing index 1
                    // moves the old third column into index 1.
                    if (dataBindingGrid.ColumnDefinitions.Count == 3 && !dataBindingGrid.ColumnDefinitions.IsReadOnly)
                    {
                        dataBindingGrid.ColumnDefinitions.RemoveAt(1);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Marked handled before the base call, so listeners that skip handled events do not
            // act on this double click.
            e.Handled = true;
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Please refer Backlog defect 163889 comment fo more information.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // Preview events tunnel from the outermost item inward. Each item on the route runs
            // this lookup from the same source, so the same item under the pointer ends up
            // selected.
            StretchingTreeViewItem item = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
            if (item != null)
                item.IsSelected = true;
            base.OnPreviewMouseRightButtonUp(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            StretchingTreeViewItem item = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
            // Already-selected items are skipped, so across the tunneling calls the item is
            // selected only once.
            if (item != null && !item.IsSelected)
            {
                item.IsSelected = true;
                // Also selects a ListBoxItem found in the item's visual tree, if there is one.
                ListBoxItem listBoxItem = UtilityFunctions.FindVisualChild<ListBoxItem>(item, true);
                if (listBoxItem != null)
                    listBoxItem.IsSelected = true;
            }
            base.OnPreviewMouseDown(e);
        }

        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer automationPeer = null;
            // Same rule as the tree: there is no automation peer unless the configuration requires
            // it.
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                automationPeer = base.OnCreateAutomationPeer();
            }
            return automationPeer;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Any focus, including keyboard focus, selects the item.
            base.IsSelected = true;
            base.OnGotFocus(e);
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            // Expanded bubbles, so the source can be a descendant. The wait cursor is shown only
            // when that item's containers have not been generated yet.
            if (e.OriginalSource is TreeViewItem itm && itm.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                EventHandler itemsGenerated = null;
                // The handler only removes itself once generation has finished.
                itemsGenerated = (s, args) =>
                    {
                        var generator = (ItemContainerGenerator)s;

                        if (generator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            generator.StatusChanged -= itemsGenerated;
                        }
                    };
                itm.ItemContainerGenerator.StatusChanged += itemsGenerated;
                // The override holds until the dispatcher reaches Loaded priority, which runs
                // after pending render work. The cursor therefore returns to normal once the new
                // children have been laid out and drawn.
                Mouse.OverrideCursor = Cursors.Wait;
                itm.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Threading.ThreadStart(
                    () =>
                    {
                        Mouse.OverrideCursor = null;
                    }));
            }
            base.OnExpanded(e);
        }

        /// <summary>
        /// Don't collapse the root node items if showExpandCollapseIconForRootNode is set to false.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollapsed(RoutedEventArgs e)
        {
            // An item whose ShowExpandCollapseIconForRootNode is false is expanded again as soon
            // as it collapses, so it stays open.
            if (e.OriginalSource is StretchingTreeViewItem itm && !itm.ShowExpandCollapseIconForRootNode)
                itm.IsExpanded = true;

            base.OnCollapsed(e);
        }

        /// <inheritdoc/>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // With the check below, child containers are created as StretchingTreeViewItem unless
            // the item already is one.
            return new StretchingTreeViewItem();
        }

        /// <inheritdoc/>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StretchingTreeViewItem;
        }
    }
}
