/*
 * Decides, for the floor-plan selection, whether removing connections needs a confirmation,
 * whether a device's single wired link connection can be reconnected, and which power option the
 * context menu should offer. CanRemoveAllConnections shows the dialogs and calls
 * ShowWarningMessageOnMultipleDeviceUnassignmentFromLink for the case where one removal would cut
 * a device out of the middle of a link. IsReconnectOptionRequired and ReconnectLink use nearly the
 * same connection test, built from IsConnectedToProcessor and IsReconnectWiredInputConnetionValid,
 * so the offer and the command land on the same connection. VerifyPowerAssignment ORs per-object
 * flags from CheckToShowContextMenuOptionsForPowerAssignment and reduces them to one option.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// View Model for Floor Plan View
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region Reconnect & Reassign option

        /// <summary>
        /// Shows the warning message on multiple device unassignment from link.
        /// </summary>
        /// <param name="selectedShapes">The selected shapes.</param>
        /// <returns>Returns whether to show the message or not.</returns>
        private bool ShowWarningMessageOnMultipleDeviceUnassignmentFromLink(IList<IDrawableShape> selectedShapes)
        {
            // Returns true at the first connection whose removal would leave a device taken from
            // inside a chain rather than from either end; an empty or unqualified selection gives
            // false.
            bool showMessage = false;
            // The exact-type check on GetType excludes subclasses of ConnectionShape; only shapes
            // that also pass IsShapeHaveValidLinkConnection are examined.
            IEnumerable<ConnectionShape> validConnectionShapes = selectedShapes.Where(shape => shape.GetType() == typeof(ConnectionShape) && this.IsShapeHaveValidLinkConnection((ConnectionShape)shape)).OfType<ConnectionShape>();
            IConnection ownerConnection = null;
            foreach (ConnectionShape connectionShape in validConnectionShapes)
            {
                ownerConnection = connectionShape.GetOwnerConnection();                
                // Both flags are reset per connection; each marks that the connection sits at one
                // end of the chain, where unassigning does not split it.
                bool hideWarningMsgForFirstDeviceOnFirstDriver = false;
                bool hideWarningMsgForLastDeviceOnLastDriver = false;
                if (ownerConnection != null)
                {
                    // A power supply output feeding exactly one device is skipped, so removing
                    // that connection never raises the warning.
                    if (!(ownerConnection is PowerSupplyOutput && (ownerConnection as PowerSupplyOutput).ObservableAssignedPowerDrawnDevices.Count == 1))
                    {
                        // The first device on each side reached through this owner connection;
                        // either may be null.
                        var linkedDestinationDevice = connectionShape.ConnectionDestination.ParentGraphicalItem.GetConnectedDevices(ownerConnection as IConnection).FirstOrDefault();
                        var linkedSourceDevice = connectionShape.ConnectionSource.ParentGraphicalItem.GetConnectedDevices(ownerConnection as IConnection).FirstOrDefault();
                        // When the source is a T-link node, only the last-device test applies,
                        // comparing the last non-shade child node's device with the destination
                        // device.
                        if (connectionShape.ConnectionSource.ParentGraphicalItem is GraphicalTLinkNode)
                        {
                            // Expects the node's domain object to have at least one child T-link
                            // and uses the first.
                            var tLinkDevice = ((GraphicalTLinkNode)connectionShape.ConnectionSource.ParentGraphicalItem).AssociatedDomainObject.ObservableChildTLinks[0];
                            if (tLinkDevice.ChildTLinkNodesWithoutShades.Count > 0)
                            {
                                hideWarningMsgForLastDeviceOnLastDriver = tLinkDevice.ChildTLinkNodesWithoutShades.Last().GetAssociatedDevice() == linkedDestinationDevice;
                            }
                        }
                        else if (linkedDestinationDevice != null)
                        {
                            // T-tap branch, taken for power supply outputs and for links that
                            // require a T-tap link and have one; ordering is then read from the
                            // T-link tree instead of link order.
                            if (ownerConnection is PowerSupplyOutput || (((ownerConnection as Link).RequiresTTapLink) && ((ownerConnection as Link).TLink != null)))
                            {
                                // Climbs from the destination device's visible T-link node to its
                                // parent T-link, whose non-shade children give the branch order.
                                var tLinkofDevice = (TLink)((DomainObjectBase)linkedDestinationDevice.GetVisibleTLinkNodeForDevice().BelridorParent);
                                if (tLinkofDevice.ChildTLinkNodesWithoutShades.Any())
                                {
                                    // The first-device test needs a source device and at least two
                                    // nodes: true when the source is the branch's first device but
                                    // not the first device after the T-tap, or when the source and
                                    // the first device share a parent enclosure that is a QS
                                    // DIN-rail panel.
                                    if (linkedSourceDevice != null && tLinkofDevice.ChildTLinkNodesWithoutShades.Count > 1)
                                    {
                                        hideWarningMsgForFirstDeviceOnFirstDriver =
                                            (!connectionShape.ConnectionSource.ParentGraphicalItem.IsFirstDeviceAfterTTap() &&
                                            tLinkofDevice.ChildTLinkNodesWithoutShades.First().GetAssociatedDevice() == linkedSourceDevice) ||
                                            (((DomainObjectBase)(tLinkofDevice.ChildTLinkNodesWithoutShades.First().GetAssociatedDevice())).BelridorParent == ((DomainObjectBase)linkedSourceDevice).BelridorParent &&
                                            ((DomainObjectBase)linkedSourceDevice).BelridorParent is Enclosure && ((Enclosure)((DomainObjectBase)linkedSourceDevice).BelridorParent).IsQSDinRailPanel);
                                    }
                                    // When the last node is itself a T-link, the code descends
                                    // into that node's first child T-link and uses its first node,
                                    // which may be null and then yields false.
                                    var lastDeviceOnTtap = tLinkofDevice.ChildTLinkNodesWithoutShades.Last();
                                    if (lastDeviceOnTtap.TLinkNodeType == TLinkNodeType.TLink)
                                    {
                                        lastDeviceOnTtap = lastDeviceOnTtap.GetChildTLinks().First().ChildTLinkNodesWithoutShades.FirstOrDefault();
                                    }
                                    // True when the last device is the destination, or both share
                                    // a parent enclosure that is a QS or LV DIN-rail panel, so any
                                    // device of that panel counts as last.
                                    hideWarningMsgForLastDeviceOnLastDriver = lastDeviceOnTtap != null ? lastDeviceOnTtap.GetAssociatedDevice() == linkedDestinationDevice || (lastDeviceOnTtap.GetAssociatedDevice().BelridorParent == linkedDestinationDevice.BelridorParent && (linkedDestinationDevice.BelridorParent as Enclosure != null && (((Enclosure)linkedDestinationDevice.BelridorParent).IsQSDinRailPanel || ((Enclosure)linkedDestinationDevice.BelridorParent).IsLVDinRailPanel))) : false;
                                }
                            }
                            else
                            {
                                // Plain link case, decided by the destination's position. Example:
                                // DevicesOnLink.Count is 5 and the destination's order is 4, so it
                                // is last and no warning follows.
                                int? linkOrder = linkedDestinationDevice.GetLinkOrder();
                                if (ownerConnection is Link)
                                {
                                    hideWarningMsgForLastDeviceOnLastDriver = linkOrder == ((Link)ownerConnection as Link).DevicesOnLink.Count - 1;
                                }
                                // Order 1 marks the first device, but that flag only suppresses
                                // the warning below when the connection has no owner.
                                hideWarningMsgForFirstDeviceOnFirstDriver = linkOrder == 1;
                            }
                        }
                        // Example: order 2 on a five-device link with an owner leaves both flags
                        // false, so the message is needed and the loop stops.
                        if (!(ownerConnection.ConnectionOwner == null && hideWarningMsgForFirstDeviceOnFirstDriver) && !hideWarningMsgForLastDeviceOnLastDriver)
                        {
                            showMessage = true;
                            break;
                        }
                    }
                }
            }
            return showMessage;
        }

        /// <summary>
        /// Determines whether this instance [can remove all connections] the specified connection shapes.
        /// </summary>
        /// <param name="connectionShapes">The connection shapes.</param>
        /// <param name="connectables">The connectables.</param>
        /// <returns>Returns whether to remove all connections.</returns>
        private bool CanRemoveAllConnections(IEnumerable<IDrawableShape> connectionShapes, IEnumerable<IConnectable> connectables)
        {
            // Starts true so removal proceeds without a dialog when neither condition below holds.
            bool isRemoveAllConnections = true;
            // Counts the distinct graphical objects the connectables are drawn on; more than one
            // means several items are affected.
            var uniqueParentGraphicalObjects = connectables.Select(conn => conn.GetAssignedGraphicalObject()).Distinct().Count();
            // A link node whose parent device has a valid serial number takes precedence: the
            // primary-device dialog, with Cancel as the prominent button, allows removal only on
            // Continue, and the generic warning is then not shown.
            if (connectables.OfType<PegasusLinkNode>().Select(linkNode => linkNode.BelridorParent).OfType<DomainDeviceBase>().Any(enc => enc.SerialNumberState.IsValid()))
            {
                isRemoveAllConnections = this.MessageDialogService.ShowContinueCancel(
                    ViewModelBase.languageManager.GetString(I18NStringKey.PrimaryDeviceWarning),
                    ViewModelBase.languageManager.GetString(I18NStringKey.ContinueAction),
                    CustomDialogProminentButton.Cancel, CustomDialogIcons.Question) == CustomDialogResults.Continue;
            }
            else if (connectionShapes.Count() > 1 || uniqueParentGraphicalObjects > 1 || connectionShapes.Count() + connectables.Count() > 1 || this.ShowWarningMessageOnMultipleDeviceUnassignmentFromLink(connectionShapes.ToList()))
            {
                // Generic warning for several shapes, several parent objects, more than one item
                // in total, or a single removal that would split a link; thanks to
                // short-circuiting the link check runs only when the counts are all small. Only an
                // explicit No cancels; any other result keeps true.
                if (this.MessageDialogService.ShowYesNo(
                    ViewModelBase.languageManager.GetString(I18NStringKey.ConnectionUnAssignWarningMsg),
                    CustomDialogIcons.Warning,
                    null,
                    true) == CustomDialogResults.No)
                {
                    isRemoveAllConnections = false;
                }
            }

            return isRemoveAllConnections;
        }

        /// <summary>
        /// Determines whether [is reconnect option required] [the specified current shape].
        /// </summary>
        /// <param name="currentShape">The current shape.</param>
        /// <returns>Returns whether Reconnect option required or not.</returns>
        private bool IsReconnectOptionRequired(IDrawableShape currentShape)
        {
            bool isValid = false;
            // Shapes with no parent item never get the option.
            if (currentShape.ParentGraphicalItem != null)
            {
                // Processor enclosures are excluded; all other item types go on to the device
                // check.
                if (currentShape.ParentGraphicalItem.GraphicalItemType != GraphicalItemType.Enclosure || (!((GraphicalEnclosure)currentShape.ParentGraphicalItem).AssociatedDomainObject.IsProcessor))
                {
                    if (currentShape.ParentGraphicalItem.GraphicalItemType.IsDevice())
                    {
                        // The option is offered only when exactly one connection qualifies: a
                        // wired link connection without child T-tap shapes that reaches a
                        // processor, or a valid wired input reconnection; zero or two or more give
                        // false.
                        isValid = ((DrawingCanvas)this.FloorPlanCanvas).GetConnectionShapesForShape(currentShape)
                            .Where(connectionShape => (!connectionShape.ChildTTapShapes.Any() &&
                            connectionShape.GetOwnerConnection() != null &&
                            connectionShape.GetOwnerConnection().ConnectionTypes.Any(cType => LinkConnectionTypeExtensionMethods.IsWiredLinkConnection(cType))
                            && this.IsConnectedToProcessor(connectionShape)) || this.IsReconnectWiredInputConnetionValid(connectionShape, currentShape))
                            .Count() == 1;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Determines whether the specified connection shape is connected to processor.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        /// <returns>Returns whether connection shape is connected to processor or not.</returns>
        private bool IsConnectedToProcessor(ConnectionShape connectionShape)
        {
            bool isConnectedToProcessor = false;
            // A source drawn as a processor enclosure settles the result directly.
            GraphicalEnclosure sourceEnclosure = connectionShape.ConnectionSource.ParentGraphicalItem as GraphicalEnclosure;
            if (sourceEnclosure != null)
            {
                isConnectedToProcessor = sourceEnclosure.AssociatedDomainObject.IsProcessor;
            }

            // Otherwise, only when the destination is a graphical note, the source counts as
            // connected when it holds the device right after the owner of its first assigned link,
            // which must not be an ownerless link type.
            if (!isConnectedToProcessor && connectionShape.ConnectionDestination.ParentGraphicalItem is GraphicalNote)
            {
                Link primaryLink = connectionShape.ConnectionSource.ParentGraphicalItem.GetLinksAssignedTo().FirstOrDefault();
                if (primaryLink != null && !primaryLink.LinkInfo.LinkType.IsOwnerLess())
                {
                    // Example: the owner's link order is 0, so previousIndex is 1; if the source's
                    // devices on the link have orders 1 and 3, the minimum is 1 and the result is
                    // true.
                    int? previousIndex = (primaryLink.ConnectionOwner as DomainDeviceBase).GetLinkOrder() + 1;
                    int? minIndex = connectionShape.ConnectionSource.ParentGraphicalItem.GetConnectedDevices(primaryLink).Min(item => item.GetLinkOrder());
                    isConnectedToProcessor = previousIndex == minIndex;
                }
            }

            return isConnectedToProcessor;
        }
        #endregion Reconnect option

        /// <summary>
        /// On Reconnection Link command
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void ReconnectLink(object parameter)
        {
            // Expects at least one selected shape and uses the first.
            IDrawableShape selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).FirstOrDefault();

            // With no handler for the selected handler type, the command does nothing.
            var handler = HandlerFactory.GetGeneratedHandler(this.SelectedHandlerType);
            var drawingCanvas = this.FloorPlanCanvas as DrawingCanvas;
            ConnectionShape connectionShape = null;

            if (handler != null)
            {
                // For a device, takes the first connection that reaches a processor over a wired
                // link type or passes the wired-input test; like IsReconnectOptionRequired, this
                // filter excludes connections with child T-tap shapes.
                if (selectedShape.ParentGraphicalItem != null && selectedShape.ParentGraphicalItem.GraphicalItemType.IsDevice())
                {
                    connectionShape = drawingCanvas.GetConnectionShapesForShape(selectedShape).FirstOrDefault(cs => !cs.ChildTTapShapes.Any() && this.IsConnectedToProcessor(cs) && cs.GetOwnerConnection() != null && cs.GetOwnerConnection().ConnectionTypes.Any(cType => LinkConnectionTypeExtensionMethods.IsWiredLinkConnection(cType))
                            || this.IsReconnectWiredInputConnetionValid(cs, selectedShape));
                }
                else
                {
                    // Any other selection is used directly when it is a connection shape;
                    // otherwise null is passed on.
                    connectionShape = selectedShape as ConnectionShape;
                }

                handler.InitializeReconnectModeOn(connectionShape, drawingCanvas);
            }
        }

        /// <summary>
        /// To check whether Reconnection is valid for wired input connection or not
        /// </summary>
        /// <param name="connectionShape">connectionShape</param>
        /// <param name="deviceShape">deviceShape</param>
        /// <returns>true if valid else false</returns>
        private bool IsReconnectWiredInputConnetionValid(ConnectionShape connectionShape, IDrawableShape deviceShape)
        {
            // A null shape or a shape without an owner connection gives false.
            IConnection connection = connectionShape?.GetOwnerConnection();
            if (connection == null)
            {
                return false;
            }

            // Needs a connection type that supports reconnection, and the given device must not be
            // the one the connection's owner is drawn as; a null device skips that second check.
            if (connection.ConnectionTypes.GetReconnectionSupportedConnectionType() != null && (deviceShape == null || connection.ConnectionOwner.GetAssignedGraphicalObject() != deviceShape.ParentGraphicalItem))
            {
                // The owner must itself be drawn as a device.
                if (connection.ConnectionOwner.GetAssignedGraphicalObject().GraphicalItemType.IsDevice())
                {
                    // Valid only when fewer than two of the owner's connected objects use this
                    // connection. Example: one of three uses it, giving 1 and true; two using it
                    // gives false.
                    return connection.ConnectionOwner.GetConnectedObjects().Count(obj => obj.ConnectedTo().Any(conn => conn == connection)) < 2;
                }
            }

            return false;
        }

        /// <summary>
        /// Verifies the power assignment.
        /// </summary>
        /// <param name="currentShape">The drawable shape for which to perform the validation.</param>
        /// <returns>Legit options based on verfification.</returns>
        private PowerAssignmentContextMenuOptions VerifyPowerAssignment(IDrawableShape currentShape)
        {
            IEnumerable<ProjectDomainObjectBase> domainObjectList = this.GetDomainObjectForPowerAssignment(currentShape);
            PowerAssignmentContextMenuOptions result = PowerAssignmentContextMenuOptions.None;

            // No domain objects leaves the result None.
            if (domainObjectList.Count() > 0)
            {
                // ORs each object's flags so one qualifying object enables an option for the whole
                // selection.
                domainObjectList.ForEach(delegate(ProjectDomainObjectBase domainObject) { result |= this.CheckToShowContextMenuOptionsForPowerAssignment(domainObject); });

                // Reduces the set to one option with priority Power, then Unpower, then
                // AssignPowerDevice. Example: Unpower or'd with AssignPowerDevice becomes Unpower;
                // if none of the three is set, the combined value is returned unchanged.
                if ((result & PowerAssignmentContextMenuOptions.Power) == PowerAssignmentContextMenuOptions.Power)
                {
                    result = PowerAssignmentContextMenuOptions.Power;
                }
                else if ((result & PowerAssignmentContextMenuOptions.Unpower) == PowerAssignmentContextMenuOptions.Unpower)
                {
                    result = PowerAssignmentContextMenuOptions.Unpower;
                }
                else if ((result & PowerAssignmentContextMenuOptions.AssignPowerDevice) == PowerAssignmentContextMenuOptions.AssignPowerDevice)
                {
                    result = PowerAssignmentContextMenuOptions.AssignPowerDevice;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks to show context menu options for power assignment.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Result for power context menu options.</returns>
        private PowerAssignmentContextMenuOptions CheckToShowContextMenuOptionsForPowerAssignment(ProjectDomainObjectBase device)
        {
            PowerAssignmentContextMenuOptions result = PowerAssignmentContextMenuOptions.None;

            // For an enclosure, each non-power-supply device adds its T-link node's options; a
            // power supply device adds AssignPowerDevice only when it supplies power, sits on a
            // T-link, is not a VivePoint controller, is not an ESN module of a DIN-rail panel, and
            // the enclosure is neither a processor nor a third-party panel.
            if (device is Enclosure)
            {
                var enclosure = (Enclosure)device;
                foreach (EnclosureDevice enclosureDevice in enclosure.ObservableEnclosureDevices)
                {
                    if (!enclosureDevice.IsPowerSupplyDevice())
                    {
                        result |= GetPowerAssignmentMenuOptions(TLinkNode.GetTLinkNodeOfDevice(enclosureDevice, null));
                    }
                    else if (enclosureDevice.TotalPowerSupply > 0 && TLinkNode.GetTLinkNodeOfDevice(enclosureDevice, null) != null && enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.VivePoint_Controller && !enclosure.IsProcessor && !enclosureDevice.IsESNModuleOfDinRailPanel && !enclosure.IsThirdPartyPanel)
                    {
                        result |= PowerAssignmentContextMenuOptions.AssignPowerDevice;
                    }

                    // Stops early once Power is present, since VerifyPowerAssignment would choose
                    // it over everything else.
                    if (result.HasFlag(PowerAssignmentContextMenuOptions.Power))
                    {
                        break;
                    }
                }
            }
            else if (device is ControlStation)
            {
                var controlStation = (ControlStation)device;
                // A control station without devices yields None.
                if (controlStation.ObservableControlStationDevices.Count > 0)
                {
                    PowerAssignmentContextMenuOptions controlStationDeviceMenuOption = 0x00;
                    // Only devices on the link of the selected connection are examined when
                    // several devices are ganged.
                    var controlStationDevices = GetGangedControlStationDevicesPlacedOnSameLink(controlStation);

                    foreach (var controlStationDevice in controlStationDevices)
                    {
                        controlStationDeviceMenuOption = GetPowerAssignmentMenuOptions(TLinkNode.GetTLinkNodeOfDevice(controlStationDevice, null));
                        // A device's Power or Unpower options are kept; otherwise a power supply
                        // device on a T-link offers AssignPowerDevice.
                        if (controlStationDeviceMenuOption.HasFlag(PowerAssignmentContextMenuOptions.Power) || controlStationDeviceMenuOption.HasFlag(PowerAssignmentContextMenuOptions.Unpower))
                        {
                            result |= controlStationDeviceMenuOption;
                        }
                        else if (controlStationDevice.IsPowerSupplyDevice() && TLinkNode.GetTLinkNodeOfDevice(controlStationDevice, null) != null)
                        {
                            result |= PowerAssignmentContextMenuOptions.AssignPowerDevice;
                        }

                        if (result.HasFlag(PowerAssignmentContextMenuOptions.Power))
                        {
                            break;
                        }
                    }
                }
            }
            else if (device is DomainDeviceBase)
            {
                // Any other device uses its own T-link node's options; objects of other kinds
                // yield None.
                result = GetPowerAssignmentMenuOptions(TLinkNode.GetTLinkNodeOfDevice(device, null));
            }

            return result;
        }

        /// <summary>
        /// Gets the ganged ControlStationDevices (locations) placed on the same link.
        /// </summary>
        /// <param name="controlStation">The control station.</param>
        /// <param name="targetShape">The target shape.</param>
        /// <returns>Collection of ControlStationDevice placed on the same link</returns>
        private IEnumerable<ControlStationDevice> GetGangedControlStationDevicesPlacedOnSameLink(ControlStation controlStation, IDrawableShape targetShape = null)
        {
            // Defaults to all of the station's devices.
            IEnumerable<ControlStationDevice> controlStationDevice = controlStation.ObservableControlStationDevices;
            IDrawableShape selectedShape = null;

            if (targetShape != null)
            {
                selectedShape = targetShape;
            }
            else
            {
                // Without a target shape, uses the first selected shape and expects the selection
                // to be non-empty.
                selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(this.FloorPlanCanvas).First();
            }

            // Filters only when the shape is a connection and the station has more than one
            // device; if the owner connection is not a Link, sourceLink is null and only devices
            // with no link to a communications master device remain.
            if (selectedShape is ConnectionShape && controlStation.ObservableControlStationDevices.Count > 1)
            {
                var sourceLink = ((ConnectionShape)selectedShape).GetOwnerConnection() as Link;
                controlStationDevice = controlStation.ObservableControlStationDevices.Where(device => device.LinkToCommunicationsMasterDevice == sourceLink);
            }

            return controlStationDevice;
        }
    }
}
