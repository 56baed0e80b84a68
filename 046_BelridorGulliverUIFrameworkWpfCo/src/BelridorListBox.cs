/*
 * Adjusts list box behaviour for keyboard and Ctrl-click use. Type-ahead search is off, and the
 * selected item is scrolled into view on selection change unless
 * DisableAutoScrollingOnSelectionChanged is set. A Ctrl-click that would leave nothing selected
 * restores the item just deselected. Left and Right arrows move to the previous or next item whose
 * container is focusable, enabled and visible, and with GroupStyle set the move stays inside the
 * current item's group. IsValidListBoxItem performs the actual select, scroll and focus for both
 * paths.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// A custom ListBox with settings and overrides it specific to Belridor needs
    /// </summary>
    public class BelridorListBox : ListBox
    {
        /// <summary>
        /// Set in OnSelectionChanged and read in OnMouseUp, and never cleared, so it holds the last
        /// item removed by a Ctrl selection change that left SelectedItem null.
        /// </summary>
        object removedItem;
        public static readonly DependencyProperty DisableAutoScrollingOnSelectionChangedProperty = DependencyProperty.Register("DisableAutoScrollingOnSelectionChanged", 
                                                        typeof(bool), typeof(BelridorListBox), new UIPropertyMetadata(false));

        /// <summary>
        /// Constructor. Reset settings.
        /// </summary>
        public BelridorListBox()
        {
            // Disable quick type search as it messes up processing for keyboard shortcuts
            IsTextSearchEnabled = false;
        }

        /// <summary>
        /// If the list box should ever scroll to the first selected item if there are multiple selected items
        /// </summary>
        public bool DisableAutoScrollingOnSelectionChanged
        {
            get { return (bool)GetValue(DisableAutoScrollingOnSelectionChangedProperty); }
            set { SetValue(DisableAutoScrollingOnSelectionChangedProperty, value); }
        }
        /// <summary>
        /// Overrride selected item to scroll to including when selecting multiple item
        /// </summary>
        /// <param name="e">Selection changed</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // With Ctrl held, a change that leaves nothing selected records the first removed
            // item, so the following mouse up can select it again.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if ((e.RemovedItems.Count > 0) && SelectedItem == null)
                    removedItem = e.RemovedItems[0];
            }

            // SelectedItem is the first selected item, so with several items selected this scrolls
            // to that one and not to the newest.
            if (!DisableAutoScrollingOnSelectionChanged)
            {
                // If we select a new item, scroll it into view
                ScrollIntoView(SelectedItem);
            }

            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Override so if the user ctrl + clicks on listbox item that is already selected, item will stay selected
        /// </summary>
        /// <param name="e">Mouse button event</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Restores only when the mouse up follows a Ctrl selection change that cleared
            // SelectedItem, so Ctrl-clicking the only selected item leaves it selected.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (SelectedItem == null && removedItem != null)
                    SelectedItem = removedItem;
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Along with OnKeyDown, moves users between list box items
        /// </summary>
        /// <param name="e">Key event arguments</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // If the list box itself has focus, make the selected list box item focused, for keyboard navigation
            if (Keyboard.FocusedElement is BelridorListBox && SelectedIndex > -1)
            {
                // Scrolls the selection into view and then moves focus to its container before
                // base handles the key, so the built-in navigation starts from the selected item.
                ScrollIntoView(SelectedItem);
                Keyboard.Focus((ListBoxItem)ItemContainerGenerator.ContainerFromIndex(SelectedIndex));
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Keyboard handlers. It is based on ANCD Belridor Listbox. It will handle right and left key when user wants to move between list items using keyboard.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Moves are one item at a time, and keys other than Left and Right go to base.OnKeyDown.
            const int itemIndexRange = 1;
            if (e.Key == Key.Right && SelectedIndex > -1)    // to go right in a list
            {
                int itemIndex = itemIndexRange;
                // If group is defined, will need to not navigate to item that is group name
                ListBoxItem itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(SelectedIndex + itemIndex) as ListBoxItem;
                if (GroupStyle.Count > 0)
                {
                    while (itemToNavigateTo != null && !(itemToNavigateTo.Focusable && itemToNavigateTo.IsEnabled && itemToNavigateTo.IsVisible))
                    {
                        itemIndex++;
                        itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(SelectedIndex + itemIndex) as ListBoxItem;
                    }
                    SelectValidListBoxItem(itemToNavigateTo, e.Key, SelectedIndex + itemIndex);
                }
                else if (SelectedIndex + itemIndex < Items.Count)
                {
                    for (int itemIndexToCheck = SelectedIndex + itemIndex; itemIndexToCheck < Items.Count; itemIndexToCheck++)
                    {
                        itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(itemIndexToCheck) as ListBoxItem;
                        if (itemToNavigateTo != null && IsValidListBoxItem(itemToNavigateTo, itemIndexToCheck))
                        {
                            break;
                        }
                    }
                }
                // Handled whether or not anything moved, so Right on the last item does nothing
                // further.
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Left && SelectedIndex > -1)    // to go left in a list
            {
                // Left on the first item is swallowed without moving.
                if (SelectedIndex == 0)
                {
                    e.Handled = true;
                    return;
                }
                int itemIndex = itemIndexRange;
                // If group is defined, will need to not navigate to item that is group name
                ListBoxItem itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(SelectedIndex - itemIndex) as ListBoxItem;
                if (GroupStyle.Count > 0)
                {
                    while (itemToNavigateTo != null && !(itemToNavigateTo.Focusable && itemToNavigateTo.IsEnabled && itemToNavigateTo.IsVisible))
                    {
                        itemIndex++;
                        itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(SelectedIndex - itemIndex) as ListBoxItem;
                    }
                    SelectValidListBoxItem(itemToNavigateTo, e.Key, SelectedIndex - itemIndex);
                }
                else if ((SelectedIndex - 1) >= 0)
                {
                    for (int itemIndexToCheck = SelectedIndex - 1; itemIndexToCheck >= 0; itemIndexToCheck--)
                    {
                        itemToNavigateTo = ItemContainerGenerator.ContainerFromIndex(itemIndexToCheck) as ListBoxItem;
                        if (itemToNavigateTo != null && IsValidListBoxItem(itemToNavigateTo, itemIndexToCheck))
                        {
                            break;
                        }
                    }
                }
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// For the list box item to be selected with keyboard navigation, list box item should have correct SelectedIndex value and be focused, visible, and enabled
        /// </summary>
        /// <param name="belridorListBoxItem">List box item being validated</param>
        /// <param name="keyPressed">Left or Right arrow key</param>
        /// <param name="luronListBoxItemIndex">SelectedIndex value of the list box item after user presses Left or Right key</param>
        private void SelectValidListBoxItem(ListBoxItem belridorListBoxItem, Key keyPressed, int luronListBoxItemIndex)
        {
            // Groups are visited in view order, and totalItemsInOtherGroups sums the sizes of the
            // earlier groups, which gives the index range of the group that holds the selection.
            // Example: with groups of 3 and 4 items and the selection in the second, its range is
            // 3 to 6, so Left to index 2 and Right to index 7 are both rejected. A null item or a
            // target outside the range changes nothing.
            int totalItemsInOtherGroups = 0;
            bool isValid = false;

            if (belridorListBoxItem != null)
            {
                foreach (CollectionViewGroup collectionViewGroupName in ((CollectionView)Items).Groups)
                {
                    // Finds the group that holds the selected item.
                    if (collectionViewGroupName.Items.Contains(SelectedItem))
                    {
                        switch (keyPressed)
                        {
                            case Key.Left:
                                if (luronListBoxItemIndex >= totalItemsInOtherGroups)
                                    isValid = true;
                                break;
                            case Key.Right:
                                if (luronListBoxItemIndex < collectionViewGroupName.Items.Count + totalItemsInOtherGroups)
                                    isValid = true;
                                break;
                        }
                        if (isValid)
                        {
                            // Its result is ignored; the move either happens inside this call or
                            // not at all.
                            IsValidListBoxItem(belridorListBoxItem, luronListBoxItemIndex);
                            break;
                        }
                    }
                    totalItemsInOtherGroups += collectionViewGroupName.Items.Count;
                }
            }
        }

        /// <summary>
        /// Selects, scrolls to and focuses the item at the given index when its container is
        /// focusable, enabled and visible, and returns whether it did; the loops in OnKeyDown stop
        /// on true. The container passed in must not be null.
        /// </summary>
        private bool IsValidListBoxItem(ListBoxItem belridorListBoxItem, int luronListBoxItemIndex)
        {
            if (belridorListBoxItem.Focusable && belridorListBoxItem.IsEnabled && belridorListBoxItem.IsVisible)
            {
                SelectedIndex = luronListBoxItemIndex;
                ScrollIntoView(SelectedItem);
                // If the selection did not take and SelectedIndex is -1, focus is left alone and
                // false is returned.
                if (SelectedIndex > -1)
                {
                    Keyboard.Focus((ListBoxItem)ItemContainerGenerator.ContainerFromIndex(SelectedIndex));
                }
                else
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
