/*
 * Tree view whose generated containers are always StretchingTreeViewItem and which repairs the
 * selection when its items change. After a removal it may select the preceding container. After a
 * reset that lost the selection while virtualizing, it forces a layout pass. OnDispose detaches
 * drag and drop bindings and clears the context menu's items. An automation peer is created only
 * when configuration asks for one.
 */
using System;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Collections.Generic;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Windows.Automation.Peers;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class StretchingTreeView : TreeView
    {
        /// <summary>
        /// Keys of the add-row and remove-row button styles the trees' item templates look up (the DALI emergency test
        /// schedules); the styles stand in the common resources.
        /// </summary>
        public static readonly ComponentResourceKey AddRowButtonStyleKey = new ComponentResourceKey(typeof(StretchingTreeView), nameof(AddRowButtonStyleKey));

        public static readonly ComponentResourceKey RemoveRowButtonStyleKey = new ComponentResourceKey(typeof(StretchingTreeView), nameof(RemoveRowButtonStyleKey));

        #region Constructor

        public static readonly DependencyProperty ShowExpandCollapseContextMenuProperty = DependencyProperty.Register("ShowExpandCollapseContextMenu",
                                                                                            typeof(bool),
                                                                                            typeof(StretchingTreeView),
                                                                                            new UIPropertyMetadata(false));

        public bool ShowExpandCollapseContextMenu
        {
            get { return (bool)GetValue(ShowExpandCollapseContextMenuProperty); }
            set { SetValue(ShowExpandCollapseContextMenuProperty, value); }
        }

        public void OnDispose()
        {
            DragManager.Instance.RemoveElementsDragBindings(this);
            DropManager.Instance.RemoveElementsDropBindings(this);
            if (ContextMenu != null)
            {
                // The clearing helper works on a list, so the single context menu is wrapped in
                // one.
                UtilityFunctions.ClearContextMenuInternalItems(new List<ContextMenu> { ContextMenu });
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new StretchingTreeViewItem();
        }

        /// <summary>
        /// Items that already are StretchingTreeViewItem serve as their own containers and are not
        /// wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is StretchingTreeViewItem;
        }

        private bool HasVirtualizationOn
        {
            get
            {
                // An unset or non-bool value counts as virtualization off.
                var value = GetValue(VirtualizingStackPanel.IsVirtualizingProperty);
                return value is bool && (bool)value;
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The selection is captured before the base call so that a selection lost during the
            // update can be detected.
            object selectedItem = SelectedItem;
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Runs only when the removed index was at least 1. Example: removing the item at
                // index 3 looks at the container at index 2, which is selected only if it is
                // visible, selectable and nothing else is selected.
                if ((e.OldStartingIndex - 1) >= 0)
                {
                    var tvItem = ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex - 1) as TreeViewItem;
                    if (tvItem != null && tvItem.Visibility == Visibility.Visible && SelectedItem is null && tvItem is StretchingTreeViewItem && ((StretchingTreeViewItem)tvItem).CanSelect )
                    {
                        tvItem.IsSelected = true;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Applies only when a selection existed before the reset, is gone afterwards, and
                // virtualization is on. UpdateLayout forces an immediate layout pass.
                if (selectedItem != null && SelectedItem is null && HasVirtualizationOn)
                {
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Returns the ui automation peer for the stretching tree view control
        /// </summary>
        /// <returns>Null to avoid ui automation interference if not required</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer peer = null;

            // Without this setting the tree exposes no automation peer.
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                peer = base.OnCreateAutomationPeer();
            }

            return peer;
        }

        #endregion
    }
}
