/*
 * Handles drops in the link-assignment tree. On drop it walks up from the element under the mouse
 * to find which tagged drop container was hit, lets the base class resolve the target item, and
 * publishes a drag-drop event whose communication type names the kind of move. Hover support keeps
 * one DispatcherTimer that expands a collapsed node or power-supply output after half a second,
 * plus a drop-region element and a tooltip. Drag-leave and drop both stop the timer, hide the
 * region and the tooltip, and clear the dragging flag on the source node.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.QuantumResi.Design;

public class LinkAssignedItemCustomDropTarget : DefaultDropTarget, IDropTarget
{
    /// <summary>
    /// Fetched from the service locator on every access, not cached.
    /// </summary>
    private IUIEventMessenger EventMessenger => ServiceLocator.Instance.GetEventMessenger();

    /// <summary>
    /// Element shown as the drop hint. HideDropRegion collapses it and forgets it, so
    /// ShowDropRegion does nothing until it is set again.
    /// </summary>
    private FrameworkElement dropRegion;
    /// <summary>
    /// Only one hover timer exists at a time; starting a new one kills the old one first.
    /// </summary>
    private DispatcherTimer extendedHoverTimer;
    private ToolTip toolTip;
    /// <summary>
    /// Pending expansion targets are remembered so that hovering over the same node or output again
    /// does not restart the timer.
    /// </summary>
    TLinkNodeModelView targetTLinkNodeModelViewToExpand;
    PowerSupplyOutputModelView targetPowerSupplyOutputModelViewToExpand;
    /// <summary>
    /// Node whose IsTLinkNodeDragging flag is set during the drag; drag-leave and drop clear both
    /// the flag and this reference.
    /// </summary>
    private TLinkNodeModelView currentSourceTLinkNodeModelView = null;
    /// <summary>
    /// Publishes only when the drag data holds an IDragSource with a non-null source object. The
    /// sending ItemsControl is the sender or its nearest ItemsControl ancestor, and its DataContext
    /// becomes the container context. The target is the DataContext of the item container under the
    /// original source, or of a container of TargetType if there is none. The adorner is removed in
    /// a finally block so that a failed publish still clears it, and Handled is set only when a
    /// drag source was found.
    /// </summary>
    private void RaiseAfterDropEvent(object sender, DragEventArgs e, DragDropCommunicationType dragDropCommunicationType)
    {
        IDragSource dragSource = this.GetData(e) as IDragSource;
        if (dragSource != null)
        {
            ItemsControl sendingController = null;
            if (sender is ItemsControl)
            {
                sendingController = sender as ItemsControl;
            }
            else
            {
                sendingController = Utilities.FindAncestor(typeof(ItemsControl), sender as Visual) as ItemsControl;
            }

            object containerDataContext = sendingController.DataContext;
            object sourceObject = dragSource.SourceObject;
            object targetItem = null;

            if (sourceObject != null)
            {
                try
                {
                    FrameworkElement targetItemContainer = Utilities.GetItemContainer(sendingController, (e as RoutedEventArgs).OriginalSource as Visual);
                    if (targetItemContainer != null)
                    {
                        targetItem = targetItemContainer.DataContext;
                    }
                    else
                    {
                        targetItemContainer = Utilities.GetItemContainer(sendingController, (e as RoutedEventArgs).OriginalSource as Visual, this.TargetType);
                        if (targetItemContainer != null)
                        {
                            targetItem = targetItemContainer.DataContext;
                        }
                    }

                    DragDropData args = new DragDropData(containerDataContext, sourceObject, targetItem, this.isBeforeTargetItem);
                    DragDropEventArgs dragDropEventArgs = new DragDropEventArgs(dragDropCommunicationType, args);
                    EventMessenger.PublishDragDropEvent<DragDropEvent>(dragDropEventArgs);
                }
                finally
                {
                    this.RemoveLineAdorner();
                }

            }
            (e as RoutedEventArgs).Handled = true;
        }
        else
        {
            this.RemoveLineAdorner();
        }

        ResetVisualItems();
    }

    /// <summary>
    /// Follows the logical Parent chain from the hit element and stops at the root or at the first
    /// element whose exact type is topParentType. Returns true when an element on that path has a
    /// LinkAssignmentDropType Tag equal to the requested value, such as the Tag that
    /// LinkAssignedItemDropContainer binds from BorderTag. Example: a hit inside a container tagged
    /// TTap within a ListBoxItem matches TTap but not DaisyChainBeforeDevice.
    /// </summary>
    private bool IsDroppedWithinInDropContainer(FrameworkElement frameworkElement, LinkAssignmentDropType linkAssignmentDropType, Type topParentType)
    {
        bool flag = false;
        while (frameworkElement != null && frameworkElement.GetType() != topParentType)
        {
            if (frameworkElement.Tag != null && frameworkElement.Tag.GetType() == typeof(LinkAssignmentDropType) && linkAssignmentDropType.CompareTo(frameworkElement.Tag) == 0)
            {
                flag = true;
                break;
            }

            frameworkElement = frameworkElement.Parent as FrameworkElement;
        }
        
        return flag;
    }

    /// <summary>
    /// Picks the named child of the base targetItem to highlight for this source and target, or
    /// returns null when no area applies; targetItem and isBeforeTargetItem must already describe
    /// the current drag.
    /// </summary>
    private FrameworkElement GetDropAreaOnTargetLocation(TLinkNodeModelView tLinkNodeModelViewTarget, TLinkNodeModelView tLinkNodeModelViewSource)
    {
        FrameworkElement frameworkElement = null;
        bool isTargetDeviceProcessor = tLinkNodeModelViewTarget.DeviceModelView?.IsProcessor == true;

        if (tLinkNodeModelViewTarget != tLinkNodeModelViewSource)
        {
            var isSameParent = tLinkNodeModelViewTarget.ParentModelView == tLinkNodeModelViewSource.ParentModelView;
            var sourceAfterTarget = isSameParent && IsSorceTLinkNodeAfterTargetTlinkNode(tLinkNodeModelViewSource, tLinkNodeModelViewTarget);
            // Different nodes, unless the source sits directly after the target under the same
            // parent. The before-first slot is used when the target opens its chain, the pointer
            // is before it and it is not a processor. The daisy-chain slot is used when the source
            // starts a T-tap hanging off this power-supply target. The last-device grid is used
            // for the chain's last node, and the general area otherwise.
            if (!isSameParent || !sourceAfterTarget)
            {
                if (tLinkNodeModelViewTarget.IsFirstTLinkNodeInParentChain && isBeforeTargetItem && !isTargetDeviceProcessor)
                {
                    frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "DropAreaBeforeFirstDevice");
                }
                else if (CheckIfFirstDeviceOfTargetTTap(tLinkNodeModelViewSource, tLinkNodeModelViewTarget))
                {
                    frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "DropSameDeviceToDaisyChainArea");
                }
                else if (tLinkNodeModelViewTarget.IsLastTLinkNodeInParentChain)
                {
                    frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "LastDeviceDropGrid");
                }
                else
                {
                    frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "DropArea");
                }

                return frameworkElement;
            }
        }

        // Dropping a node on itself offers an area only in mid-chain: the T-tap area for a node
        // with a device, and the daisy-chain area for a power-supply node.
        if ((tLinkNodeModelViewTarget == tLinkNodeModelViewSource) && ((!tLinkNodeModelViewTarget.IsFirstTLinkNodeInParentChain) && (!tLinkNodeModelViewTarget.IsLastTLinkNodeInParentChain)))
        {
            if ((tLinkNodeModelViewSource.DeviceModelView != null) || (tLinkNodeModelViewSource.AssociatedDeviceModelView != null))
            {
                frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "DropSameDeviceToTTapArea");
            }
            else if (tLinkNodeModelViewSource.TLinkNodeType == TLinkNodeType.PS)
            {
                frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(targetItem, "DropSameDeviceToDaisyChainArea");
            }
        }
        else if ((tLinkNodeModelViewTarget.ParentModelView == tLinkNodeModelViewSource.ParentModelView) && IsSorceTLinkNodeAfterTargetTlinkNode(tLinkNodeModelViewSource, tLinkNodeModelViewTarget)
            && (tLinkNodeModelViewTarget.IsFirstTLinkNodeInParentChain) && isBeforeTargetItem && !isTargetDeviceProcessor)
        {
            // Source directly after a first-in-chain target: only the before-first slot is
            // offered, for example when dragging node 1 in front of node 0.
            frameworkElement = UtilityFunctions.FindChild<FrameworkElement>(this.targetItem, "DropAreaBeforeFirstDevice");
        }
        return frameworkElement;
    }

    /// <summary>
    /// True when the source comes right after the target. DIN-rail nodes are widened to their
    /// enclosure group, so the start of the source's group is compared with the end of the target's
    /// group plus one. Example: a target group at indexes 4–6 and a source at 7 give 6 + 1 == 7,
    /// which is true. A node compared with itself gives false.
    /// </summary>
    private bool IsSorceTLinkNodeAfterTargetTlinkNode(TLinkNodeModelView tLinkNodeModelViewSource, TLinkNodeModelView tLinkNodeModelViewTarget)
    {

        if (tLinkNodeModelViewTarget.Index + 1 == tLinkNodeModelViewSource.Index)
        {
            return true;
        }
        if (tLinkNodeModelViewTarget != tLinkNodeModelViewSource)
        {
            int sourceIndex = tLinkNodeModelViewSource.IsDinRailTlinkNode ? GetAllTLinkNodesForParentDeviceGroup(tLinkNodeModelViewSource).First().Index : tLinkNodeModelViewSource.Index;
            int targetIndexIncrement = (tLinkNodeModelViewTarget.IsDinRailTlinkNode ? (GetAllTLinkNodesForParentDeviceGroup(tLinkNodeModelViewTarget).Last()).Index : tLinkNodeModelViewTarget.Index) + 1;
            if (targetIndexIncrement == sourceIndex) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the nodes in the parent TLinkModelView whose associated device shares this node's
    /// enclosure, in collection order; First and Last above depend on that order. The node needs an
    /// associated device and a TLinkModelView parent.
    /// </summary>
    private IEnumerable<TLinkNodeModelView> GetAllTLinkNodesForParentDeviceGroup(TLinkNodeModelView tLinkNodeModelView)
    {
        EnclosureModelView parentEnclosure = tLinkNodeModelView.AssociatedDeviceModelView.ParentModelView as EnclosureModelView;
        return (tLinkNodeModelView.ParentModelView as TLinkModelView).TLinkNodeModelViewCollection.Where(tLN => tLN.AssociatedDeviceModelView != null && tLN.AssociatedDeviceModelView.ParentModelView.Equals(parentEnclosure));
    }

    /// <summary>
    /// True only when the source is first in its chain and the owner two levels up is a
    /// power-supply node that is the target itself.
    /// </summary>
    private bool CheckIfFirstDeviceOfTargetTTap(TLinkNodeModelView tLinkNodeModelViewSource, TLinkNodeModelView tLinkNodeModelViewTarget)
    {
        bool result = false;
        if (tLinkNodeModelViewSource.IsFirstTLinkNodeInParentChain)
        {
            TLinkNodeModelView parentLinkNodeModelView = tLinkNodeModelViewSource.ParentModelView.ParentModelView as TLinkNodeModelView;
            if (parentLinkNodeModelView != null && parentLinkNodeModelView.TLinkNodeType == TLinkNodeType.PS && parentLinkNodeModelView == tLinkNodeModelViewTarget)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Clears all hover state, so a later drag begins with no timer, region, tooltip or dragging
    /// flag.
    /// </summary>
    public override void DropTarget_DragLeave(object sender, DragEventArgs e)
    {
        base.DropTarget_DragLeave(sender, e);
        KillExtendedHoverTimer();
        HideDropRegion();
        HideToolTip();
        if(currentSourceTLinkNodeModelView != null)
        {
            currentSourceTLinkNodeModelView.IsTLinkNodeDragging = false;
            currentSourceTLinkNodeModelView = null;
        }
    }

    public override void DropTarget_Drop(object sender, DragEventArgs e)
    {
        // The dragging flag is cleared first, so it resets even when no container matches.
        if (currentSourceTLinkNodeModelView != null)
        {
            currentSourceTLinkNodeModelView.IsTLinkNodeDragging = false;
            currentSourceTLinkNodeModelView = null;
        }
        
        FrameworkElement frameworkElement = (e as RoutedEventArgs).OriginalSource as FrameworkElement;
        // Containers are tested in a fixed order and the first match wins. Power-supply outputs
        // are searched up to a StretchingTreeViewItem, the others up to a ListBoxItem.
        if (IsDroppedWithinInDropContainer(frameworkElement, LinkAssignmentDropType.PowerSupplyingDevice, typeof(ListBoxItem)))
        {
            // The source object is expected to be a TLinkNodeModelView for the check below.
            DefaultDragSource dragSource = e.Data.GetData(this.DropTargetKey.ToString()) as DefaultDragSource;

            DecideDropTarget(e);

            var targetItem = this.targetItem == null ? null : this.targetItem.DataContext as TLinkNodeModelView;
            // Published only for a TLinkNode target and a source that is not itself a
            // power-supplying device node.
            if (this.targetItem != null && targetItem != null && !(dragSource.SourceObject as TLinkNodeModelView).IsPowerSupplyingDeviceTLinkNode())
            {
                RaiseAfterDropEvent(sender, e, DragDropCommunicationType.MoveLinkAssignedItemInPowerSupplyingGroup);
            }
        }
        else if (IsDroppedWithinInDropContainer(frameworkElement, LinkAssignmentDropType.PowerSupplyOutput, typeof(StretchingTreeViewItem)))
        {
            e.Data.GetData(this.DropTargetKey.ToString());

            DecideDropTarget(e);

            // Output drops need a PowerSupplyTLinkModelView behind the resolved target container.
            var targetItem = this.targetItem == null ? null : this.targetItem.DataContext as PowerSupplyTLinkModelView;
            if (this.targetItem != null && targetItem != null)
            {
                RaiseAfterDropEvent(sender, e, DragDropCommunicationType.MoveLinkAssignedItemToPowerSupplyOutput);
            }
        }
        else if (IsDroppedWithinInDropContainer(frameworkElement, LinkAssignmentDropType.DaisyChainBeforeDevice, typeof(ListBoxItem)))
        {
            // Before-device and T-tap drops publish with whatever isBeforeTargetItem currently
            // holds; the target is resolved inside RaiseAfterDropEvent.
            RaiseAfterDropEvent(sender, e, DragDropCommunicationType.MoveLinkAssignedItemToDaisyChain);
        }
        else if (IsDroppedWithinInDropContainer(frameworkElement, LinkAssignmentDropType.DaisyChainAfterDevice, typeof(ListBoxItem)))
        {
            DecideDropTarget(e);
            isBeforeTargetItem = false; // to ensure if drop area is after devices group dropped on tblink--> after daisy chained
            RaiseAfterDropEvent(sender, e, DragDropCommunicationType.MoveLinkAssignedItemToDaisyChain);
        }
        else if (IsDroppedWithinInDropContainer(frameworkElement, LinkAssignmentDropType.TTap, typeof(ListBoxItem)))
        {
            RaiseAfterDropEvent(sender, e, DragDropCommunicationType.MoveLinkAssignedItemToTTap);
        }

        // Cleanup runs whether or not a container matched, and the event always ends up marked
        // handled.
        KillExtendedHoverTimer();
        HideDropRegion();
        HideToolTip();
        if (!(e as RoutedEventArgs).Handled)
        {
            (e as RoutedEventArgs).Handled = true;
        }
        ResetVisualItems();
    }

    #region ExtendedHover

    /// <summary>
    /// Does nothing when no region is set or it is already visible.
    /// </summary>
    private void ShowDropRegion()
    {
        if (dropRegion != null && dropRegion.Visibility != Visibility.Visible)
        {
            dropRegion.Visibility = Visibility.Visible;
        }
    }

    private void HideDropRegion()
    {        
        if (dropRegion != null)
        {
            dropRegion.Visibility = Visibility.Collapsed;
            dropRegion = null;
        }
    }

    /// <summary>
    /// Schedules expansion of a collapsed node after 500 ms. A node that is already pending keeps
    /// its running timer, and an expanded node is ignored.
    /// </summary>
    private void ExpandPowerSupplyingDevice(TLinkNodeModelView targetTLinkNodeModelView)
    {
        if (!targetTLinkNodeModelView.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree])
        {
            if (targetTLinkNodeModelViewToExpand == null || targetTLinkNodeModelViewToExpand != targetTLinkNodeModelView)
            {
                targetTLinkNodeModelViewToExpand = targetTLinkNodeModelView;
                StartExtendedHoverTimer(new TimeSpan(0, 0, 0, 0, 500));
            }
        }
    }

    private void ExpandPowerSupplyOutput(PowerSupplyOutputModelView powerSupplyOutput)
    {
        // True when this tree context has no state yet, or has state that is collapsed.
        if ((powerSupplyOutput.IsExpanded.ContainsContext(QuantumResiUIContext.LinkAssignedItemTree) &&
            !powerSupplyOutput.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree]) || !powerSupplyOutput.IsExpanded.ContainsContext(QuantumResiUIContext.LinkAssignedItemTree))
        {
            if (targetPowerSupplyOutputModelViewToExpand == null || targetPowerSupplyOutputModelViewToExpand != powerSupplyOutput)
            {
                targetPowerSupplyOutputModelViewToExpand = powerSupplyOutput;
                StartExtendedHoverTimer(new TimeSpan(0, 0, 0, 0, 500));
            }
        }
    }

    /// <summary>
    /// Replaces any open tooltip with a new one placed at the mouse, relative to the base
    /// targetContainer.
    /// </summary>
    private void ShowTooltip(string message)
    {
        HideToolTip();
        toolTip = new System.Windows.Controls.ToolTip();
        toolTip.Content = message;
        toolTip.InvalidateVisual();
        toolTip.PlacementTarget = targetContainer;
        toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
        toolTip.IsOpen = true;
        toolTip.IsEnabled =true;
    }

    private void HideToolTip()
    {
        if (toolTip != null)
        {
            toolTip.InvalidateVisual();
            toolTip.IsOpen = false;
            toolTip = null;
        }
    }

    /// <summary>
    /// A DispatcherTimer ticks on the UI thread, so the tick handler can change expansion state
    /// directly.
    /// </summary>
    private void StartExtendedHoverTimer(TimeSpan spanToShow)
    {
        if (extendedHoverTimer != null)
        {
            KillExtendedHoverTimer();
        }
        extendedHoverTimer = new DispatcherTimer();
        extendedHoverTimer.Interval = spanToShow;
        extendedHoverTimer.Tick += this.extendedHoverTimer_Tick;
        extendedHoverTimer.Start();
    }

    private void extendedHoverTimer_Tick(object sender, EventArgs e)
    {
        KillExtendedHoverTimer();

        // A pending collapsed node takes priority; the pending output is expanded only when no
        // such node is waiting.
        if (targetTLinkNodeModelViewToExpand != null && !targetTLinkNodeModelViewToExpand.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree])
        {
            targetTLinkNodeModelViewToExpand.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = true;
            return;
        }
        if (targetPowerSupplyOutputModelViewToExpand != null)
        {
            targetPowerSupplyOutputModelViewToExpand.IsExpanded[QuantumResiUIContext.LinkAssignedItemTree] = true;
            targetPowerSupplyOutputModelViewToExpand = null;
            return;
        }
    }

    /// <summary>
    /// Stops the timer and unsubscribes so no further tick reaches this instance; does nothing when
    /// no timer exists.
    /// </summary>
    private void KillExtendedHoverTimer()
    {
        if (extendedHoverTimer != null)
        {
            extendedHoverTimer.Stop();
            extendedHoverTimer.Tick -= this.extendedHoverTimer_Tick;
            extendedHoverTimer = null;
        }
    }

    #endregion
}
