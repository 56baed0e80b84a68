/*
 * Decides whether a wired device can be powered or unpowered, carries out that power assignment,
 * picks power-supply devices, orders and unassigns link connections, and resets the editing tool.
 * To power or unpower, the selected shape becomes domain objects through
 * GetDomainObjectForPowerAssignment, each of which becomes TLinkNodes through
 * GetTLinkNodeOfDevice; each node is then powered or unpowered. AddPowerTakingDevice powers
 * nothing and only stores a supply device in the shared floorPlanViewCommonData. Unassigning
 * collects connectables with GetObjectsToBeUnAssigned, and UnassignObjects then deletes shapes,
 * detaches connections and reloads the affected link shapes. Project close and clipboard clear act
 * on the handler type held in floorPlanViewCommonData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq.Expressions;
using static Belridor.Gulliver.InfoObjects.ModelInfo.LinkTypeExtensionMethods;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region Power Supply
        
        /// <summary>
        /// Returns None unless the node exists, is not itself a power supply and its root link is a
        /// MyRoom or QS link. A supplied powerSupply replaces the nearest-supply lookup, and a QS
        /// shade power supply never yields Power.
        /// </summary>
        private PowerAssignmentContextMenuOptions GetPowerAssignmentMenuOptions(TLinkNode tLinkNode, DomainDeviceBase powerSupply = null)
        {
            PowerAssignmentContextMenuOptions powerOptions = PowerAssignmentContextMenuOptions.None;

            if (tLinkNode != null && !tLinkNode.Device.IsPowerSupplyDevice() &&
                tLinkNode.GetRootLinkForCurrentTLinkNode().LinkInfo.LinkType.IsMyRoomOrQSLink())
            {
                if (tLinkNode.IsUnpoweredDrawingDeviceTLinkNode)
                {
                    var powerSupplyDevice = powerSupply ?? tLinkNode.GetPowerSupplyNearestToCurrentNodeAndCanSupplyPower(true);

                    // The parent enclosure is only read in the DIN-rail branch, where the whole
                    // enclosure's PowerDrawFromLink total must fit the available power.
                    Enclosure enclosure = tLinkNode.Device.BelridorParent as Enclosure;
                    if (powerSupplyDevice != null && !powerSupplyDevice.IsQSShadePowerSupply)
                    {
                        // Non-DIN-rail nodes skip the power check. For a processor supply, the
                        // remaining power comes from the output tied to the owner node of the
                        // node's first assigned link; otherwise it is the supply's own. Example:
                        // remaining 500 against draws 200 and 250 (450) offers Power, while draws
                        // totalling 600 leave None.
                        if (!tLinkNode.IsDinRailTlinkNode || (powerSupplyDevice.IsProcessor
                            ? tLinkNode.GetLinksAssignedTo().First().GetOwnerLinkNode().AssociatedPowerSupplyOutput.RemainingPowerSupply
                            : powerSupplyDevice.RemainingPowerSupply) >=
                            enclosure.ObservableEnclosureDevices.Sum(device => device.PowerDrawFromLink))
                        {
                            powerOptions = PowerAssignmentContextMenuOptions.Power;
                        }
                    }
                }
                else
                {
                    // A powered node offers Unpower only when its device has an assigned supply
                    // output that is not a shade output.
                    if (!tLinkNode.IsUnpoweredDrawingDeviceTLinkNode &&
                        tLinkNode.Device.PowerSupplyOutputAssignedTo != null &&
                        !tLinkNode.Device.PowerSupplyOutputAssignedTo.IsShadePowerSupplyOutput)
                    {
                        powerOptions = PowerAssignmentContextMenuOptions.Unpower;
                    }
                }

            }
            return powerOptions;
        }

        /// <summary>
        /// Acts on the first selected shape only and passes no shape to GetTLinkNodeOfDevice, so
        /// for a control station no same-link shape is given.
        /// </summary>
        private void PowerDevice(object parameter)
        {
            var selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).FirstOrDefault();
            GetDomainObjectForPowerAssignment(selectedShape).ForEach(device =>
            {
                foreach (var tLinkNode in GetTLinkNodeOfDevice(device))
                {
                    // Entries in the node list can be null and are skipped.
                    tLinkNode?.PowerTLinkNode();
                }
            });
        }
        private void UnpowerDevice(object parameter)
        {
            // A shape passed as the parameter takes precedence over the canvas selection. It is
            // also forwarded so that, for a control station, only the ganged devices
            // GetGangedControlStationDevicesPlacedOnSameLink returns for that shape are unpowered.
            var selectedShape = parameter as IDrawableShape ?? FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).FirstOrDefault();
            GetDomainObjectForPowerAssignment(selectedShape).ForEach(device =>
            {
                foreach (var tLinkNode in GetTLinkNodeOfDevice(device, selectedShape))
                {
                    tLinkNode?.UnpowerTLinkNode();
                }
            });
        }
        /// <summary>
        /// For an enclosure, only the device with the lowest Position is considered, and only if it
        /// is a power supply. Example: a supply at position 3 and a dimmer at 1 picks the dimmer,
        /// so nothing is set. For a control station, the first power-supply device is taken. With
        /// no match, the previous SelectedPowerSupplyDevice stays.
        /// </summary>
        private void AddPowerTakingDevice(object parameter)
        {
            var selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).FirstOrDefault();
            var deviceForPowerAssignment = GetDomainObjectForPowerAssignment(selectedShape).FirstOrDefault();
            if (deviceForPowerAssignment is Enclosure enclosure)
            {
                List<EnclosureDevice> sortedEnlcosureDevices =  new List<EnclosureDevice>(enclosure.ObservableEnclosureDevices).OrderBy(ed => ed.Position).ToList();

                EnclosureDevice firstEnclosureDevicesAssignedOnLink = ((sortedEnlcosureDevices).Count > 0
                    ? (sortedEnlcosureDevices).First()
                    : null);
                if (firstEnclosureDevicesAssignedOnLink != null &&
                    firstEnclosureDevicesAssignedOnLink.IsPowerSupplyDevice())
                {
                    floorPlanViewCommonData.SelectedPowerSupplyDevice = firstEnclosureDevicesAssignedOnLink;
                }
            }
            else if (deviceForPowerAssignment is ControlStation controlStation)
            {
                var firstControlStationDevice = controlStation.GetControlStationDevices().FirstOrDefault(d => d.IsPowerSupplyDevice());
                if (firstControlStationDevice != null)
                {
                    floorPlanViewCommonData.SelectedPowerSupplyDevice = firstControlStationDevice;
                }
            }
        }
        
        /// <summary>
        /// currentShape must not be null, as it is dereferenced at once. A device shape gives its
        /// own domain object. A connection shape gives the devices of the connectables returned for
        /// its link in the direction of power. Any other shape gives an empty list.
        /// </summary>
        private List<ProjectDomainObjectBase> GetDomainObjectForPowerAssignment(IDrawableShape currentShape)
        {
            var deviceForPower = new List<ProjectDomainObjectBase>();

            if (currentShape.ParentGraphicalItem != null &&
                currentShape.ParentGraphicalItem.GraphicalItemType.IsDevice())
            {
                deviceForPower = new List<ProjectDomainObjectBase>
                {
                    ((IGraphicalDomainObject) currentShape.ParentGraphicalItem).GetAssociatedDomainObject()
                };
            }
            else if (currentShape is ConnectionShape)
            {
                var cShape = (ConnectionShape)currentShape;
                // Only the first connection that is a Link is used; without one the list stays
                // empty.
                var cLink = cShape.Connections.FirstOrDefault(conn => conn is Link) as Link;
                if (cLink != null)
                {
                    CommonActionHandler.GetConnectableIfLinkConnectionInDirectionOfPower(
                        cShape.ConnectionSource.ParentGraphicalItem,
                        cShape.ConnectionDestination.ParentGraphicalItem,
                        cLink
                    ).ForEach(conn =>
                    {
                        deviceForPower.Add(conn.GetDeviceFromConnectable());
                    });
                }
            }
            
            return deviceForPower;
        }
        
        /// <summary>
        /// A null or unrecognised object gives an empty list. An enclosure expands to every
        /// enclosure device, and a control station to its ganged devices on the same link as
        /// selectedShape. Any other device gives its own node.
        /// </summary>
        private List<TLinkNode> GetTLinkNodeOfDevice(ProjectDomainObjectBase device, IDrawableShape selectedShape = null)
        {
            var tLinkNodes = new List<TLinkNode>();
            if(device != null)
            {
                if (device is Enclosure enclosure)
                {
                    foreach (var ed in enclosure.ObservableEnclosureDevices)
                    {
                        tLinkNodes.Add(TLinkNode.GetTLinkNodeOfDevice(ed));
                    }
                }
                else if (device is ControlStation controlStation)
                {
                    var controlStationDevices = controlStation.ObservableControlStationDevices;
                    // An empty control station adds no nodes and skips the ganged lookup.
                    if (controlStationDevices.Count > 0)
                    {
                        var controlStationDevicesPlacedOnSameLink = GetGangedControlStationDevicesPlacedOnSameLink(controlStation, selectedShape);

                        foreach (var gangedControlStationDevices in controlStationDevicesPlacedOnSameLink)
                        {

                            tLinkNodes.Add(TLinkNode.GetTLinkNodeOfDevice(gangedControlStationDevices));
                        }
                    }
                }
                else if (device is DomainDeviceBase domainDevice)
                {
                    tLinkNodes.Add(TLinkNode.GetTLinkNodeOfDevice(domainDevice));
                }
            }

            return tLinkNodes;
        }
        
        #endregion Power Supply
        
        #region Unassign
        
        /// <summary>
        /// Maps each link to its selected connection shapes, ordered by the link order of their
        /// destination devices. Shapes whose devices have no link order, or whose orders are all
        /// taken by earlier shapes, are dropped.
        /// </summary>
        private Dictionary<IConnection, List<IDrawableShape>> GetOrderedConnectionShapesForLink(IList<IDrawableShape> selectedShapes)
        {
            var result = new Dictionary<IConnection, List<IDrawableShape>>();

            // Group the connection shapes by their link, as the link decides the order in which the shapes are unassigned.
            var grpByLink = 
                (from shape in selectedShapes.Where(shape => typeof(ConnectionShape) == shape.GetType() && IsShapeHaveValidLinkConnection((ConnectionShape)(shape))).OfType<ConnectionShape>()
                    where shape.GetOwnerConnection() != null
                    select shape).GroupBy(connShape => connShape.GetOwnerConnection());

            foreach (var linkShapes in grpByLink)
            {
                SortedList<int?, IDrawableShape> sortedList = new SortedList<int?, IDrawableShape>();


                foreach (var connectionShape in linkShapes)
                {
                    // Each shape is keyed by the highest order of its destination's devices not
                    // yet taken. Example: shape A with orders {2,5} is processed first and takes
                    // 5; shape B with only {5} finds it taken and is dropped.
                    List<int> sortedIndex = new List<int>();
                    foreach (var domainObject in connectionShape.ConnectionDestination.ParentGraphicalItem.GetConnectedDevices(linkShapes.Key))
                    {
                        var orderOfDevice = domainObject.GetLinkOrder();
                        if (orderOfDevice.HasValue)
                        {
                            sortedIndex.Add(orderOfDevice.Value);
                        }
                    }

                    sortedIndex = sortedIndex.OrderByDescending((item) => item).ToList<int>();

                    foreach (var index in sortedIndex)
                    {
                        if (!sortedList.ContainsKey(index))
                        {
                            sortedList.Add(index, connectionShape);
                            break;
                        }
                    }
                }

                // SortedList holds keys ascending, so Reverse puts the highest link order first.
                // Example: keys 2 and 5 give [shape at 5, shape at 2].
                result[linkShapes.Key] = (sortedList.Values.Reverse()).ToList();
            }
            return result;
        }
        
        /// <summary>
        /// A selected device shape adds its connected objects only when it has no connection shapes
        /// left after the connType filter, or when one of them is not itself selected. If all of
        /// them are selected, it adds nothing.
        /// </summary>
        private IEnumerable<IConnectable> GetObjectsToBeUnAssigned(IEnumerable<IDrawableShape> selectedShapes, ParentConnectionType connType)
        {
            var allUnassignObjects = new List<IConnectable>();
            foreach (var selectedShape in selectedShapes)
            {
                if (selectedShape.ParentGraphicalItem is IGraphicalDomainObject)
                {
                    // FloorPlanCanvas is cast to DrawingCanvas here, so it must be one.
                    var connectionShapes = (FloorPlanCanvas as Belridor.Gulliver.FloorPlan.Drawing.DrawingCanvas).GetConnectionShapesForShape(selectedShape);
                    // if a parent connection type is provided the filter connection shapes using parent connection type
                    if (connType != ParentConnectionType.NONE)
                    {
                        connectionShapes = connectionShapes.Where(connectionShape =>
                                connectionShape.GetOwnerConnection() != null &&
                                connectionShape.GetOwnerConnection().ConnectionTypes.Any(ctype => ctype.ParentConnectionType == connType));
                    }
                    // finding if any more device is there that will get unassigned with unassign of selected shapes
                    var willSelectedShapesImpactMoreDevices = true;
                    if (connectionShapes.Any())
                    {
                        willSelectedShapesImpactMoreDevices = connectionShapes.Except<IDrawableShape>(selectedShapes).Any();
                    }

                    if (willSelectedShapesImpactMoreDevices)
                    {
                        ConnectionInfo connInfo = null;

                        // Circuit-breaker shapes build their ConnectionInfo from the underlying
                        // domain object instead of the parent item's.
                        if ((selectedShape.SupportedFeatureType & SupportedFeatureType.CIRCUIT_BREAKER) ==
                           SupportedFeatureType.CIRCUIT_BREAKER)
                        {
                            connInfo = new ConnectionInfo(selectedShape.UnderneathDomainObject);
                        }
                        else
                        {
                            connInfo = ((IGraphicalDomainObject)selectedShape.ParentGraphicalItem).ConnectionInfo;
                        }

                        allUnassignObjects.AddRange(connInfo.GetAllConnectedObjects());
                    }
                }
            }
            if (connType == ParentConnectionType.NONE)
            {
                return allUnassignObjects;
            }
            // The filter is a deferred query, so ConnectedTo is evaluated when the caller
            // enumerates the result, not here.
            return allUnassignObjects.Where(connectable => connectable.ConnectedTo().Any(ct => ct.ConnectionTypes.Any(ctype => ctype.ParentConnectionType == connType)));
        }
        
       private void UnassignObjects(IEnumerable<IConnectable> connectables, IEnumerable<IDrawableShape> connections)
        {
            try
            {
                // unassigning may change the path of link shapes, so the affected link shapes
                // are collected here and reloaded at the end of the unassign operation

                var param = ((DrawingCanvas)FloorPlanCanvas)
                    .GetDeleteShapeCommandParameters(connections.ToList());

                // ToList evaluates the refresh list now, before the shapes in the map are deleted.
                var linkShapesWhoseRefreshRequired =
                    GetAllShapesWhoseRefreshRequired(param.ChildParentMap.Keys).ToList();

                DeleteAllShapes(param.ChildParentMap, true); // we are unassigning anyways, no point of asking user in case of stale connection 

                connectables.ToList().ForEach(connectable =>
                {
                    // Contains re-reads ConnectedTo() at each step, so a connection no longer
                    // listed by then is skipped. A connection is unassigned only when both
                    // CanUnassign and ShouldUnassignConnection agree.
                    foreach (var connection in connectable.ConnectedTo())
                    {
                        if (connectable.ConnectedTo().Contains(connection) && CanUnassign(connectable) && ShouldUnassignConnection(connectable, connection))
                        {
                            // The connection's link-supported shapes are gathered before the
                            // unassign call removes it.
                            linkShapesWhoseRefreshRequired.AddRange(
                            FloorPlanRenderer.Instance.GetAllLinkSupportedShapeFor(connection));
                            Singleton<ConnectionStrategyUtility>.Instance.UnassignConnetable(connectable, connection);
                        }
                    }
                });

                // Distinct reloads each link shape once, even when several connections added it.
                foreach (var shape in linkShapesWhoseRefreshRequired.Distinct())
                {
                    shape.ReLoadAllConnection();
                }
            }
            catch (PreValidationException pe)
            {
                // A failed pre-validation is shown as an error dialog and not rethrown.
                MessageDialogService.ShowError(pe.Message);
            }
        }

        #endregion Unassign

        #region Clipboard


        /// <summary>
        /// Builds a handler for the selected handler type and calls its Exit on the canvas so the
        /// active tool ends. Without a handler, nothing happens.
        /// </summary>
        private void OnProjectClose(UICommunicationEventArgs args)
        {
            IHandler handler = floorPlanViewCommonData.GenerateHandler(floorPlanViewCommonData.SelectedHandlerType);
            if (handler != null)
            {
                handler.Exit(FloorPlanCanvas as Belridor.Gulliver.FloorPlan.Drawing.DrawingCanvas);
            }
        }

        private void OnClipboardClear(UICommunicationEventArgs args)
        {
            // The check and the change run on the UI thread. Only the underlying-link-touch
            // handler is reset to the default; any other handler stays selected.
            RunOnUIThread(() =>
            {
                if (floorPlanViewCommonData.SelectedHandlerType == HandlerType.Stamp)
                {
                    floorPlanViewCommonData.SelectedHandlerType = HandlerType.Pointer;
                }
            });
        }
        #endregion Clipboard
    }
}
