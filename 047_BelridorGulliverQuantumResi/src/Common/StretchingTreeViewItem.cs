/*
 * Tree view item that keeps the selection on visible, selectable items and maintains the sibling
 * connector flag. Each item sets ShowDottedLineForNodeHaveNextSibling when its template is
 * applied. When a child is added or removed, the parent recomputes that flag for the child's
 * preceding neighbour. Mouse up and Space defer HandleSelection to the dispatcher, which moves the
 * selection off a hidden child to a later visible sibling, or failing that to an earlier one.
 * Focus, right click and mouse down select only when CanSelect is true.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Windows.Automation.Peers;

namespace Belridor.Gulliver.QuantumResi.Common
{
    ///<summary>
    /// A typical TreeViewItem with a subset of the full functionality.
    ///</summary>
    public class StretchingTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Registered under the name Mode, which matches the CLR wrapper below, with ProjectDesign
        /// as the default.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty = DependencyProperty.Register("Mode",
                                                                                                      typeof(ModelViewModes),
                                                                                                      typeof(StretchingTreeViewItem),
                                                                                                      new UIPropertyMetadata(ModelViewModes.ProjectDesign));
        
        public static readonly DependencyProperty ShowExpandCollapseIconProperty = DependencyProperty.Register("ShowExpandCollapseIcon",
                                                                                                               typeof(bool),
                                                                                                               typeof(StretchingTreeViewItem),
                                                                                                               new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowExpandCollapseIconForRootNodeProperty = DependencyProperty.Register("ShowExpandCollapseIconForRootNode",
                                                                                                               typeof(bool),
                                                                                                               typeof(StretchingTreeViewItem),
                                                                                                               new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowDottedLineForNodeHaveNextSiblingProperty = DependencyProperty.Register("ShowDottedLineForNodeHaveNextSibling",
                                                                                                                              typeof(bool),
                                                                                                                              typeof(StretchingTreeViewItem),
                                                                                                                              new UIPropertyMetadata(true));

        /// <summary>
        /// When false, focus, clicks and the sibling searches in HandleSelection all pass over this
        /// item.
        /// </summary>
        public static readonly DependencyProperty CanSelectProperty = DependencyProperty.Register("CanSelect",
                                                                                                  typeof(bool),
                                                                                                  typeof(StretchingTreeViewItem),
                                                                                                  new UIPropertyMetadata(true));

        public StretchingTreeViewItem()
            : base()
        {
            // Loaded is handled so the template's grid can be trimmed once it exists.
            Loaded += StretchingTreeViewItem_Loaded;
        }

        #region OnApplyTemplate

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Sets this item's own connector flag from its position among the parent's items; the
            // parent updates neighbouring siblings in OnItemsChanged.
            HideDottedLineInTreeView(this);
        }

        #endregion

        #region Properties

        public ModelViewModes Mode
        {
            get { return (ModelViewModes)GetValue(OperationModeProperty); }
            set { SetValue(OperationModeProperty, value); }
        }

        public bool ShowExpandCollapseIcon
        {
            get { return (bool)GetValue(ShowExpandCollapseIconProperty); }
            set { SetValue(ShowExpandCollapseIconProperty, value); }
        }

        public bool ShowExpandCollapseIconForRootNode
        {
            get { return (bool)GetValue(ShowExpandCollapseIconForRootNodeProperty); }
            set { SetValue(ShowExpandCollapseIconForRootNodeProperty, value); }
        }

        public bool ShowDottedLineForNodeHaveNextSibling
        {
            get { return (bool)GetValue(ShowDottedLineForNodeHaveNextSiblingProperty); }
            set { SetValue(ShowDottedLineForNodeHaveNextSiblingProperty, value); }
        }

        public bool CanSelect
        {
            get { return (bool)GetValue(CanSelectProperty); }
            set { SetValue(CanSelectProperty, value); }
        }

        #endregion

        #region Overriden Methods

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // TreeViewItem treats the keypad minus as a collapse key. When the key comes from a
            // TextBox, it is passed on as OemMinus instead, so typing a minus does not collapse
            // the item.
            if (e.Key == Key.Subtract && e.OriginalSource is TextBox)
            {
                var newArgs = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.OemMinus);
                base.OnKeyDown(newArgs);
            }
            else if (e.Key == Key.Space)
            {
                // Space skips the base handling and goes through the same deferred redirection as
                // mouse up.
                HandleSelection(e);
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // A child added at index 0 has no earlier sibling. Otherwise the previous sibling
                // may no longer be last; for example, adding at index 3 recomputes the flag at
                // index 2.
                if (e.NewStartingIndex > 0)
                {
                    var tvItem = ItemContainerGenerator.ContainerFromIndex(e.NewStartingIndex - 1) as StretchingTreeViewItem;
                    if (tvItem != null)
                    {
                        HideDottedLineInTreeView(tvItem);
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // After a removal, the sibling before the removed index may now be last. Example:
                // removing the last of four children recomputes index 2, which then hides its
                // dotted line.
                if ((e.OldStartingIndex - 1) >= 0)
                {
                    var tvItem = ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex - 1) as StretchingTreeViewItem;
                    if (tvItem != null)
                    {
                        HideDottedLineInTreeView(tvItem);
                    }

                    // IsSelected is this parent's own state. When the parent is selected, the
                    // selection moves to the sibling before the removed child if that sibling can
                    // be selected.
                    if (tvItem != null && IsSelected && tvItem.CanSelect)
                    {
                        tvItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Items whose search finds no enclosing StretchingTreeViewItem keep their current flag.
        /// </summary>
        private void HideDottedLineInTreeView(StretchingTreeViewItem item)
        {
            var parent = UtilityFunctions.FindParent<StretchingTreeViewItem>(item);
            if (parent != null)
            {
                // A generated container's Header holds its data item, so its index in the parent's
                // Items gives the position. Example: with three children, index 2 equals Count - 1
                // and the line is hidden, while index 0 or 1 shows it.
                int r = parent.Items.IndexOf(item.Header);

                if (r == parent.Items.Count - 1)
                {
                    item.ShowDottedLineForNodeHaveNextSibling = false;
                }
                else
                {
                    item.ShowDottedLineForNodeHaveNextSibling = true;
                }
            }
        }

        private void StretchingTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first visual child is examined, and only when it is a Grid with exactly
            // three editable columns. Removing the middle column leaves two, so a later Loaded
            // event does nothing.
            if (VisualChildrenCount > 0)
            {
                Grid grid = GetVisualChild(0) as Grid;
                if (grid?.ColumnDefinitions.Count == 3 && !grid.ColumnDefinitions.IsReadOnly)
                {
                    grid.ColumnDefinitions.RemoveAt(1);
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // The event is marked handled before the base call, so handlers further along the
            // route see this double click as handled.
            e.Handled = true;
            base.OnMouseDoubleClick(e);
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // Selects the StretchingTreeViewItem found from the clicked element before the base
            // handling runs. This may be a nested item rather than this one.
            StretchingTreeViewItem stretchingTreeViewItem = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
            if (stretchingTreeViewItem != null && stretchingTreeViewItem.CanSelect)
            {
                stretchingTreeViewItem.IsSelected = true;
            }
            base.OnPreviewMouseRightButtonUp(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            StretchingTreeViewItem stretchingTreeViewItem = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
            // Selection happens on press, but only for an item that is selectable and not already
            // selected; pressing an item that is already selected leaves the selection alone.
            if (stretchingTreeViewItem != null && !stretchingTreeViewItem.IsSelected && stretchingTreeViewItem.CanSelect)
            {
                stretchingTreeViewItem.IsSelected = true;

                var control = UtilityFunctions.FindVisualChild<ListBoxItem>(stretchingTreeViewItem, true);
                if (control != null)
                {
                    // Here we are putting a check that ListBoxItem is owned by RealisticControlStationListBox no need to update any other controls. 
                    var parent = UtilityFunctions.FindParent<RealisticControlStationListBox>(control);
                    if (parent != null)
                    {
                        control.IsSelected = true;
                    }
                }
            }
            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // The base mouse-up is not called here. HandleSelection calls it later from the
            // dispatcher, after any redirection.
            HandleSelection(e);
        }

        private void HandleSelection(InputEventArgs e)
        {
            // Queued at Input priority, so the check runs after the current event has finished
            // routing.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                StretchingTreeViewItem stretchingTreeViewItem = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
                if (stretchingTreeViewItem != null)
                {
                    // This is the index among this item's own children, or -1 when the found item
                    // is not one of them. Index 0 is also left alone, so only hidden children
                    // after the first are redirected.
                    var currentIndex = ItemContainerGenerator.IndexFromContainer(stretchingTreeViewItem);
                    if (stretchingTreeViewItem.Visibility != Visibility.Visible && currentIndex > 0)
                    {
                        // Example: children 0 to 4, with 2 and 3 hidden and the press on 2. The
                        // forward search skips 3 and selects 4. If 4 were hidden too, index 5 has
                        // no container and the search turns back from index 1.
                        stretchingTreeViewItem = ItemToSelectForward(currentIndex + 1);
                        //using below conditon if last element is not visible
                        if (stretchingTreeViewItem is null)
                            stretchingTreeViewItem = ItemToSelectDownWard(currentIndex - 1);
                        if (stretchingTreeViewItem != null)
                        {
                            stretchingTreeViewItem.IsSelected = true;
                            // Focus follows the new selection only for focusable items.
                            if (stretchingTreeViewItem.Focusable)
                            {
                                stretchingTreeViewItem.Focus();
                            }
                        }
                    }
                }

                var mouseEvent = e as MouseButtonEventArgs;
                base.OnPreviewMouseUp(mouseEvent);

            }));
        }

        private StretchingTreeViewItem? ItemToSelectForward(int index)
        {
            // Recurses through the following siblings until one is visible and selectable. A
            // missing container, either past the end or not yet generated, ends the search with
            // null.
            StretchingTreeViewItem stretchingTreeViewItem = ItemContainerGenerator.ContainerFromIndex(index) as StretchingTreeViewItem;
            if (stretchingTreeViewItem is null)
            {
                return null;
            }
            if (stretchingTreeViewItem.Visibility == Visibility.Visible && stretchingTreeViewItem.CanSelect)
            {
                return stretchingTreeViewItem;
            }
            return ItemToSelectForward(index + 1);
        }

        private StretchingTreeViewItem? ItemToSelectDownWard(int index)
        {
            // A negative index ends the search, so this backward search checks every earlier
            // child down to the first.
            if (index < 0)
            {
                return null;
            }
            StretchingTreeViewItem stretchingTreeViewItem = ItemContainerGenerator.ContainerFromIndex(index) as StretchingTreeViewItem;
            if (stretchingTreeViewItem is null)
            {
                return null;
            }
            if (stretchingTreeViewItem.Visibility == Visibility.Visible && stretchingTreeViewItem.CanSelect)
            {
                return stretchingTreeViewItem;
            }
            return ItemToSelectDownWard(index - 1);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Base TreeViewItem selects on focus, so skipping both steps for unselectable items
            // keeps focus from selecting them.
            if (CanSelect)
            {
                IsSelected = true;
                base.OnGotFocus(e);
            }
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            // This setup runs only when the expanded item still has child containers to generate.
            if (item != null && item.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                // set up a handler to watch for the items getting generated
                EventHandler itemsGenerated = null;
                // The handler only detaches itself once the generator reports ContainersGenerated.
                itemsGenerated = (s, args) =>
                {
                    var generator = (ItemContainerGenerator)s;
                    if (generator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        return;
                    }
                    generator.StatusChanged -= itemsGenerated;
                };

                item.ItemContainerGenerator.StatusChanged += itemsGenerated;

                // The wait cursor is cleared at Loaded priority, which runs after the layout and
                // render work queued for the expansion.
                Mouse.OverrideCursor = Cursors.Wait;
                item.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (ThreadStart)(() =>
                {
                    Mouse.OverrideCursor = null;
                }));
            }

            base.OnExpanded(e);
        }

        protected override void OnCollapsed(RoutedEventArgs e)
        {
            var tvItem = e.OriginalSource as StretchingTreeViewItem;
            if (tvItem != null)
            {
                // Example: with ShowExpandCollapseIconForRootNode false, collapsing sets
                // IsExpanded to false and then straight back to true, so the item stays open.
                tvItem.IsExpanded = false;
                if (!tvItem.ShowExpandCollapseIconForRootNode)
                {
                    tvItem.IsExpanded = true;
                }
            }
            base.OnCollapsed(e);
        }

        #endregion

        #region Methods

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Nested items get the same container type, so every level of the tree uses these
            // overrides.
            return new StretchingTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StretchingTreeViewItem;
        }

        /// <summary>
        /// Returns the ui automation peer for the stretching tree view item
        /// </summary>
        /// <returns>Null to avoid ui automation interference if not required</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer peer = null;

            // Without the configuration flag, no automation peer is created for the item.
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                peer = base.OnCreateAutomationPeer();
            }

            return peer;
        }

        #endregion
    }
}
