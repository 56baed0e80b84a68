/*
 * A TreeView whose generated containers are all StretchingTreeViewItem, so the item behavior also
 * applies at the top level. When a top-level item is removed and nothing is selected, it selects
 * the visible item just before the removed one. OnDispose tears down drag-and-drop bindings and
 * context menu items and has to be called by the owner. Automation support is only provided when
 * the configuration asks for it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class StretchingTreeView : TreeView
    {
        /// <summary>
        /// Removes this tree's registrations from the drag and drop managers and clears the items
        /// of its context menu, if it has one.
        /// </summary>
        public void OnDispose()
        {
            DragManager.Instance.RemoveElementsDragBindings(this);
            DropManager.Instance.RemoveElementsDropBindings(this);
            if (ContextMenu != null)
            {
                UtilityFunctions.ClearContextMenuInternalItems(new List<ContextMenu>() { ContextMenu });
            }
        }

        /// <summary>
        /// Location to determine the Context Menu to displayed in Left and Right locations
        /// </summary>
        /// <remarks>
        /// TREEVIEW COMMON
        /// </remarks>
        public bool ShowExpandCollapseContextMenu
        {
            get
            {
                return (bool)GetValue(ShowExpandCollapseContextMenuProperty);
            }
            set
            {
                SetValue(ShowExpandCollapseContextMenuProperty, value);
            }
        }
        public static readonly DependencyProperty ShowExpandCollapseContextMenuProperty =
            DependencyProperty.Register("ShowExpandCollapseContextMenu", typeof(bool), typeof(StretchingTreeView),
                new UIPropertyMetadata(false));

        /// <inheritdoc/>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Together with the override below, any item that is not already a
            // StretchingTreeViewItem gets one generated as its container.
            return new StretchingTreeViewItem();
        }

        /// <inheritdoc/>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StretchingTreeViewItem;
        }

        /// <inheritdoc/>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Runs only for removals at index 1 or higher. Example: removing the item at index 4
            // looks at the container at index 3, which after the removal still holds the item that
            // came before it.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldStartingIndex - 1 >= 0)
            {
                // The preceding item is chosen only if it has a generated container, is visible,
                // and no item is selected.
                if (ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex - 1) is StretchingTreeViewItem selectedContainerElement
                    && selectedContainerElement.Visibility == Visibility.Visible
                    && SelectedItem == null)
                {
                    selectedContainerElement.IsSelected = true;
                }
            }
        }

        /// <inheritdoc/>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer automationPeer = null;
            // Without the configuration flag the control returns no automation peer, so UI
            // automation does not expose it.
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                automationPeer = base.OnCreateAutomationPeer();
            }
            return automationPeer;
        }
    }
}
