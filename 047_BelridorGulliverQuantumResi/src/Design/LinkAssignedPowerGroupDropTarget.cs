/*
 * Decides, during a drag, whether a dragged device or device list may be dropped onto a
 * power-supply group shown as a list item, and explains a refusal in a tooltip. The drop target's
 * DragEnter and DragOver, and the hover target's DragEnter and DragOver, all call the static
 * GetTooltipTextIfDropCannotBeMade, which writes Move or None into the event's Effects and returns
 * a reason. The drop target keeps at most one open tooltip in a field: DragEnter replaces it when
 * the drop is refused, and DragLeave closes it. The hover target runs the same check to decide
 * whether to create its adorner.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// An attachable behavior to a listbox to link assign power group devices.
    /// </summary>
    public class LinkAssignedPowerGroupDropTarget : DefaultDropTarget, IDropTarget
    {
        /// <summary>
        /// The tooltip.
        /// </summary>
        ToolTip toolTip;

        /// <summary>
        /// Function for UI thread specific logic.
        /// </summary>
        /// <param name="sender">Drop target</param>
        /// <param name="e">Drop event</param>
        public override void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            // Stored so that the tooltip below can be placed on the list and so that DragLeave can
            // test it.
            this.targetContainer = (ItemsControl)sender;
            // Only data stored under this target's DropTargetKey is handled; any other drag leaves
            // the event untouched and unhandled.
            DefaultDragSource defaultDragSource = e.Data.GetData(this.DropTargetKey.ToString()) as DefaultDragSource;

            if (defaultDragSource != null)
            {
                // The result is applied only after the compatibility check, because that check
                // assigns e.Effects itself; a valid target then sets Move at the end unless the
                // check refused the drop.
                bool isValidTarget = DecideDropTarget(e);

                // The source object is tried both as a single device and as a device list; the
                // cast that fails gives null, and that decides which branch of the check runs.
                DeviceModelViewBase sourceDevice = defaultDragSource.SourceObject as DeviceModelViewBase;
                IList<DeviceModelViewBase> sourceDeviceCollection = defaultDragSource.SourceObject as IList<DeviceModelViewBase>;
                // A group item's DataContext is a list of devices; with no target item this is
                // null, which the check treats as having no target.
                List<DeviceModelViewBase> targetDeviceCollection = this.targetItem == null ? null : this.targetItem.DataContext as List<DeviceModelViewBase>;

                // The reason may be empty even when the effect is None, for example for a DIN
                // module group.
                string tooltipText = GetTooltipTextIfDropCannotBeMade(sourceDevice, sourceDeviceCollection, targetDeviceCollection, e);

                // An accepted drop shows the insertion line, and a refused one shows the reason
                // instead.
                if (e.Effects != DragDropEffects.None)
                {
                    CreateLineAdorner();
                }
                else if (e.Effects == DragDropEffects.None)
                {
                    // Any tooltip left from an earlier DragEnter is closed and released first, so
                    // two are never open at once.
                    if (this.toolTip != null)
                    {
                        this.toolTip.InvalidateVisual();
                        this.toolTip.IsOpen = false;
                        this.toolTip = null;
                    }

                    // A refusal with an empty reason closes the old tooltip without opening a new
                    // one.
                    if (!string.IsNullOrEmpty(tooltipText))
                    {
                        this.toolTip = new ToolTip();
                        this.toolTip.Content = tooltipText;
                        this.toolTip.InvalidateVisual();
                        // The tooltip is placed at the mouse over the whole list rather than over
                        // the item.
                        this.toolTip.PlacementTarget = this.targetContainer;
                        this.toolTip.Placement = PlacementMode.Mouse;
                        this.toolTip.IsOpen = true;
                        this.toolTip.IsEnabled = true;
                    }
                }
                if (isValidTarget)
                {
                    if (e.Effects != DragDropEffects.None)
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                    DefaultDropTarget.Scroll(sender as DependencyObject, e, true);
                }
                // The event is marked handled whenever the data carried this target's key, so
                // outer elements in the route see it as handled.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Function for UI thread specific logic.
        /// </summary>
        /// <param name="sender">Drop target</param>
        /// <param name="e">Drop event</param>
        public override void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            DefaultDragSource defaultDragSource = e.Data.GetData(this.DropTargetKey.ToString()) as DefaultDragSource;

            if (defaultDragSource != null)
            {
                bool isValidTarget = DecideDropTarget(e);

                DeviceModelViewBase sourceDevice = defaultDragSource.SourceObject as DeviceModelViewBase;
                IList<DeviceModelViewBase> sourceDeviceCollection = defaultDragSource.SourceObject as IList<DeviceModelViewBase>;
                List<DeviceModelViewBase> targetDeviceCollection = this.targetItem == null ? null : this.targetItem.DataContext as List<DeviceModelViewBase>;

                // The call is made only for its effect on e.Effects; the reason text is shown only
                // on DragEnter, so moving between items keeps the tooltip opened on entry.
                GetTooltipTextIfDropCannotBeMade(sourceDevice, sourceDeviceCollection, targetDeviceCollection, e);

                // This runs on every DragOver, whatever effect was chosen above.
                this.UpdateLineAdornerPosition();

                if (isValidTarget)
                {
                    DefaultDropTarget.Scroll(sender as DependencyObject, e, true);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Function for UI thread specific logic.
        /// </summary>
        /// <param name="sender">Drop target</param>
        /// <param name="e">Drop event</param>
        public override void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            // The tooltip is closed here because DragOver never closes it; the base DragLeave runs
            // afterwards.
            if (this.targetContainer != null && this.toolTip != null)
            {
                this.toolTip.IsOpen = false;
                this.toolTip.InvalidateVisual();
                this.toolTip = null;
            }

            base.DropTarget_DragLeave(sender, e);
        }

        /// <summary>
        /// Decides the drag effect and refusal reason for dropping a source onto a target group,
        /// and returns a localized reason or an empty string. A single device dropped on a
        /// non-empty group is checked against power supplies. A device list is judged by its first
        /// device. Anything that is neither a device nor a list is refused. A single device with no
        /// target group keeps Move.
        /// </summary>
        public static string GetTooltipTextIfDropCannotBeMade(DeviceModelViewBase sourceDevice,
                                                              IList<DeviceModelViewBase> sourceDeviceCollection,
                                                              IList<DeviceModelViewBase> targetDeviceCollection,
                                                              DragEventArgs e)
        {
            // The effect is Move unless a rule below refuses the drop.
            DragDropEffects allowedEffects = DragDropEffects.Move;
            string toolTipText = string.Empty;

            if (sourceDevice != null && targetDeviceCollection != null && targetDeviceCollection.Count > 0)
            {
                // Outputs are looked up for the dragged device's own communications link, so the
                // same group can offer different outputs for different links.
                LinkModelView linkAssignedTo = sourceDevice.LinkToCommunicationsMasterDevice;

                // Only the group's first device is examined; a null output here means that device
                // is not fed by an output, so the outputs associated with it are consulted
                // instead.
                if (targetDeviceCollection[0].PowerSupplyOutputAssignedTo == null)
                {
                    // This branch applies when the group offers outputs on this link and the
                    // device is not already on one of them.
                    if (targetDeviceCollection[0].GetAssociatedPowerSupplyOutputModelViewCollection(linkAssignedTo).Count > 0 &&
                        (sourceDevice.PowerSupplyOutputAssignedTo == null || !targetDeviceCollection[0].GetAssociatedPowerSupplyOutputModelViewCollection(linkAssignedTo).Contains(sourceDevice.PowerSupplyOutputAssignedTo)))
                    {
                        // The first output with enough remaining power for the device is picked,
                        // and only that output's power supply is then tested for compatibility.
                        PowerSupplyOutputModelView psoMV = targetDeviceCollection[0].GetAssociatedPowerSupplyOutputModelViewCollection(linkAssignedTo).FirstOrDefault((supply) => { return supply.IsRemainingPowerAvailableForDevice(sourceDevice); });

                        if (psoMV == null)
                        {
                            allowedEffects = DragDropEffects.None;
                            toolTipText = VisualIdManager.GetManager().GetString(QuantumResiI18NStrings.CannotDropDropDueToNoPowerSupplyAvailable);
                        }
                        else if (!sourceDevice.IsDeviceCompatibleWithPowerSupply(psoMV.PowerSupplyDevice))
                        {
                            allowedEffects = DragDropEffects.None;
                            toolTipText = VisualIdManager.GetManager().GetString(QuantumResiI18NStrings.CannotDropDevice);
                        }
                    }
                    else if (targetDeviceCollection[0].GetAssociatedPowerSupplyOutputModelViewCollection(linkAssignedTo).Count == 0 && !targetDeviceCollection[0].AreaModelView.Equals(sourceDevice.AreaModelView) &&
                        targetDeviceCollection[0].DeviceClassType != Infrastructure.DomainObjectFramework.DeviceClass.DIN_MODULE) //this change to allow din module power supplies
                    {
                        // Reached when the group has no outputs on this link and lies in a
                        // different area from the dragged device.
                        allowedEffects = DragDropEffects.None;
                        toolTipText = VisualIdManager.GetManager().GetString(QuantumResiI18NStrings.CannotDragDeviceAssignedToAnotherArea);
                    }
                    else if (targetDeviceCollection[0].DeviceClassType == Infrastructure.DomainObjectFramework.DeviceClass.DIN_MODULE)
                    {
                        // A DIN module group is refused without a reason whenever the first branch
                        // did not apply, including when the device is already on one of its
                        // outputs.
                        allowedEffects = DragDropEffects.None;
                    }
                }
                else
                {
                    // The group's first device is already fed, so that output's power supply is
                    // searched for any output on this link with RemainingPowerSupply of at least
                    // the device's PowerDrawFromLink; for example, a draw of 3 fits an output with
                    // 5 remaining but not one with 2.
                    if ((from supply in targetDeviceCollection[0].PowerSupplyOutputAssignedTo.PowerSupplyDevice.GetAssociatedPowerSupplyOutputModelViewCollection(linkAssignedTo) where supply.RemainingPowerSupply >= sourceDevice.PowerDrawFromLink select supply).Count() == 0)
                    {
                        allowedEffects = DragDropEffects.None;
                        toolTipText = VisualIdManager.GetManager().GetString(QuantumResiI18NStrings.CannotDropDropDueToNoPowerSupplyAvailable);
                    }
                }
            }
            else if (sourceDeviceCollection != null)
            {
                // The dragged list is judged by its first device alone.
                bool isSourceDeviceQP4 = sourceDeviceCollection[0].IsQP4Device;
                bool isSourceDeviceQP = sourceDeviceCollection[0].IsProcessor;
                bool isLinkAssociatedWithPowerPanel = sourceDeviceCollection[0].LinkNodeOnControllingProcessor != null && sourceDeviceCollection[0].LinkNodeOnControllingProcessor.LinkType.IsPowerPanelLink();

                // This is true for a device that has no assigned output, no supply capacity of its
                // own and a positive draw from the link.
                bool isValidPowerSupplyDeviceOnPwrPanel =
                    (sourceDeviceCollection[0].PowerSupplyOutputAssignedTo == null && sourceDeviceCollection[0].TotalPowerSupply == 0 &&
                    sourceDeviceCollection[0].PowerDrawFromLink > 0);

                bool targetIsNotEmpty = targetDeviceCollection != null && targetDeviceCollection.Count > 0 && targetDeviceCollection[0] != null;

                // The drop is refused when the first device is a processor or a QP4 device, when
                // it needs power and its link is not a power-panel link, or when the target is
                // empty; none of these cases returns a reason.
                if ((isSourceDeviceQP || (isValidPowerSupplyDeviceOnPwrPanel && !isLinkAssociatedWithPowerPanel) || !targetIsNotEmpty) || (isSourceDeviceQP4))
                {
                    allowedEffects = DragDropEffects.None;
                }
            }
            else if (sourceDevice == null)
            {
                // Neither a device nor a device list was dragged, so nothing may be dropped.
                allowedEffects = DragDropEffects.None;
            }

            // Every path assigns e.Effects, so callers read the decision from the event.
            e.Effects = allowedEffects;

            return toolTipText;
        }
    }

    /// <summary>
    /// An attachable behavior to a listbox to link assign power group devices.
    /// </summary>
    public class LinkAssignedPowerGroupHoverTarget : DefaultHoverTarget, IHoverTarget
    {
        /// <summary>
        /// Function for UI thread specific logic.
        /// </summary>
        /// <param name="sender">Drop target</param>
        /// <param name="e">Drop event</param>
        public override void HoverTarget_DragEnter(object sender, DragEventArgs e)
        {
            // This works like the drop target's DragEnter but shows no tooltip. The check gets no
            // source list, so a dragged device list always ends with None.
            this.targetContainer = (ItemsControl)sender;
            DefaultDragSource defaultDragSource = e.Data.GetData(this.HoverTargetKey.ToString()) as DefaultDragSource;

            if (defaultDragSource != null)
            {
                this.DecideHoverTarget(e);

                DeviceModelViewBase sourceDevice = defaultDragSource.SourceObject as DeviceModelViewBase;
                List<DeviceModelViewBase> targetDeviceCollection = this.targetItem == null ? null : this.targetItem.DataContext as List<DeviceModelViewBase>;

                LinkAssignedPowerGroupDropTarget.GetTooltipTextIfDropCannotBeMade(sourceDevice, null, targetDeviceCollection, e);

                // The adorner is created and the event claimed only if no earlier handler marked
                // it handled; e.Effects is overwritten above in either case.
                if (!e.Handled)
                {
                    if (e.Effects != DragDropEffects.None)
                    {
                        this.CreateAdorner();
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Function for UI thread specific logic.
        /// </summary>
        /// <param name="sender">Drop target</param>
        /// <param name="e">Drop event</param>
        public override void HoverTarget_DragOver(object sender, DragEventArgs e)
        {
            DefaultDragSource defaultDragSource = e.Data.GetData(this.HoverTargetKey.ToString()) as DefaultDragSource;


            if (defaultDragSource != null)
            {
                this.DecideHoverTarget(e);

                DeviceModelViewBase sourceDevice = defaultDragSource.SourceObject as DeviceModelViewBase;
                List<DeviceModelViewBase> targetDeviceCollection = this.targetItem == null ? null : this.targetItem.DataContext as List<DeviceModelViewBase>;

                // Scrolling happens before the check and whatever its result, whereas the drop
                // target scrolls only for a valid target.
                DefaultHoverTarget.Scroll(sender as DependencyObject, e);

                LinkAssignedPowerGroupDropTarget.GetTooltipTextIfDropCannotBeMade(sourceDevice, null, targetDeviceCollection, e);

                // As in DragEnter, the adorner moves only while the event is still unhandled.
                if (!e.Handled)
                {
                    this.UpdateAdornerPosition();
                    e.Handled = true;
                }
            }
        }
    }
}
