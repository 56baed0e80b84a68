/*
 * Checks drags of power-drawing devices over a power supply output's device list and shows a
 * tooltip near the mouse explaining why a drop is refused. DragEnter records the hovered
 * ItemsControl as the target container, which DragOver then reuses. Both pass the dragged device,
 * the hovered device and the container's power supply output to GetToolTipTextIfDropCannotBeMade,
 * which also sets the drag effect. DragEnter then shows either the insertion line adorner or the
 * refusal tooltip, and DragLeave closes any tooltip still open.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignedPowerDrawingDevicesDropTarget : DefaultDropTarget, IDropTarget
    {
        /// <summary>
        /// Holds the refusal tooltip currently open, or null. Each new tooltip replaces the
        /// previous one, and DragLeave closes it.
        /// </summary>
        private ToolTip toolTip;

        public override void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            // DragOver reads this container without setting it, so it relies on DragEnter having
            // run first.
            this.targetContainer = (ItemsControl)sender;
            if (e.Data.GetData(this.DropTargetKey.ToString()) is DefaultDragSource dataItem)
            {
                bool canScroll = DecideDropTarget(e);
                var sourceDevice = dataItem.SourceObject as DeviceModelViewBase;
                var targetPowerSupply = this.targetContainer.DataContext as PowerSupplyOutputModelView;
                var targetDevice = this.targetItem == null ? null : this.targetItem.DataContext as DeviceModelViewBase;
                // Also sets e.Effects, which the branch below reads.
                var tooltip = GetToolTipTextIfDropCannotBeMade(sourceDevice, targetDevice, targetPowerSupply, e);

                if (e.Effects != DragDropEffects.None)
                {
                    // determine preview insertion point and create a LineAdorner to preview
                    this.CreateLineAdorner();
                }
                else if (e.Effects == DragDropEffects.None)
                {
                    // Closes a tooltip left from an earlier enter before a new one can open, so at
                    // most one stays open.
                    if (this.toolTip != null)
                    {
                        this.toolTip.InvalidateVisual();
                        this.toolTip.IsOpen = false;
                        this.toolTip = null;
                    }

                    if (!string.IsNullOrEmpty(tooltip))
                    {
                        // Placed at the mouse over the container so the reason appears where the
                        // drop was refused.
                        this.toolTip = new ToolTip
                        {
                            Content = tooltip
                        };
                        this.toolTip.InvalidateVisual();
                        this.toolTip.PlacementTarget = this.targetContainer;
                        this.toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
                        this.toolTip.IsOpen = true;
                        this.toolTip.IsEnabled = true;
                    }
                }
                
                if (canScroll)
                {
                    if (e.Effects != DragDropEffects.None)
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                    Scroll((DependencyObject)sender, e);
                }
                e.Handled = true;
            }
        }

        public override void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(this.DropTargetKey.ToString()) is DefaultDragSource dataItem)
            {
                bool canScroll = DecideDropTarget(e);
                var sourceDevice = dataItem.SourceObject as DeviceModelViewBase;
                var targetPowerSupply = this.targetContainer.DataContext as PowerSupplyOutputModelView;
                var targetDevice = this.targetItem == null ? null : this.targetItem.DataContext as DeviceModelViewBase;
                var tooltip = GetToolTipTextIfDropCannotBeMade(sourceDevice, targetDevice, targetPowerSupply, e);

                UpdateLineAdornerPosition();
                
                if (canScroll)
                {
                    Scroll((DependencyObject)sender, e);
                }
                e.Handled = true;
            }
        }

        public override void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            // Only a tooltip opened during DragEnter needs closing; the base leave handling runs
            // after it.
            if (this.targetContainer != null && this.toolTip != null)
            {
                this.toolTip.InvalidateVisual();
                this.toolTip.IsOpen = false;
                this.toolTip = null;
            }

            base.DropTarget_DragLeave(sender,e);
        }

        private static string GetToolTipTextIfDropCannotBeMade(DeviceModelViewBase sourceDevice, DeviceModelViewBase targetDevice, PowerSupplyOutputModelView targetPowerSupply, DragEventArgs e)
        {
            // Starts as Move and is lowered to None by any failed check.
            var effects = DragDropEffects.Move;
            var tooltip = string.Empty;
            if (sourceDevice != null)
            {
                // The drop is refused for lack of remaining power unless the device is already
                // assigned to that output. A device already on the output is therefore not blocked
                // by this check.
                if (targetPowerSupply != null && !targetPowerSupply.IsRemainingPowerAvailableForDevice(sourceDevice) && !targetPowerSupply.AssignedPowerDrawnDevices.Contains(sourceDevice))
                {
                    effects = DragDropEffects.None;
                    tooltip = VisualIdManager.GetManager().GetString(DesignInfoI18NStringKeys.NoOutputCurrentLeftWithinDevice);
                }

                // Runs after the power check, so an incompatible device shows the voltage message
                // even when power is also short. The area check runs only when this check passes
                // or there is no output. For example, hovering over a device in another area that
                // has no assigned output refuses the drop with the area message.
                if (targetPowerSupply != null && !sourceDevice.IsDeviceCompatibleWithPowerSupply(targetPowerSupply.PowerSupplyDevice))
                {
                    effects = DragDropEffects.None;
                    tooltip = VisualIdManager.GetManager().GetString(DesignInfoI18NStringKeys.DeviceVoltageTypeComparison);
                }
                else if (targetDevice != null && targetDevice.PowerSupplyOutputAssignedTo == null && !sourceDevice.AreaModelView.Equals(targetDevice.AreaModelView))
                {
                    effects = DragDropEffects.None;
                    tooltip = VisualIdManager.GetManager().GetString(DesignInfoI18NStringKeys.DeviceAreaComparison);
                }
            }
            else
            {
                // Anything dragged that is not a device is refused without a tooltip.
                effects = DragDropEffects.None;
            }

            e.Effects = effects;
            return tooltip;
        }
    }
}
