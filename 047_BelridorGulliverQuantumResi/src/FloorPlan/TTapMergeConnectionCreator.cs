/*
 * Connect works out which end of the dropped connection is the tap, reads the devices at both ends
 * of the tapped wire and narrows them to a TLink they share. It compares their link orders to
 * decide which side comes first. It then computes a sort order that must fall after the nearest
 * earlier node and no later than the first later node. Only when that slot exists does it insert a
 * node into the TLink, move the assignment, reattach the tap shape and reload the affected
 * connection shapes. The status stays None when nothing is merged and becomes Failed with the
 * rule's error code when a PreValidationException is thrown.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Holds no fields; each call to Connect works only from the shape passed in and the shared
    /// renderer and project instances.
    /// </summary>
    public class TTapMergeConnectionCreator : IConnectionCreator
    {
        /// <summary>
        /// Only PreValidationException is caught, so any other exception propagates to the caller;
        /// Errormessage is empty unless that exception was caught.
        /// </summary>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            // None is what the caller gets whenever the method returns without merging, for
            // example when there is no free slot for the new order.
            var status = ConnectionStatus.None;
            var errorMessage = new Dictionary<Enum, string>();
            IGraphicalDomainObject source = connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
            IGraphicalDomainObject destination = connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject;

            // At least one end must belong to a domain object; the other end is treated as the tap
            // being dropped.
            if (source != null || destination != null)
            {
                try
                {
                    // The end with no domain object is the tap; when the source has one, the
                    // destination is cast as the tap.
                    var ttapShape = source == null ? (TTapShape)connectionShape.ConnectionSource : (TTapShape)connectionShape.ConnectionDestination;
                    // Taps onto a wire that itself starts from a tap are not handled here and
                    // leave the status at None.
                    if (!(ttapShape.ParentConnectionShape.ConnectionSource is TTapShape))
                    {
                        var firstTappedLink = ttapShape.ParentConnectionShape.GetOwnerConnection();
                        // Devices at each end of the tapped wire, reached through the link that
                        // owns it.
                        IEnumerable<DomainDeviceBase> sourceDevices = ttapShape.ParentConnectionShape.ConnectionSource.ParentGraphicalItem.GetConnectedDevices(firstTappedLink);
                        IEnumerable<DomainDeviceBase> destinationDevices = ttapShape.ParentConnectionShape.ConnectionDestination.ParentGraphicalItem.GetConnectedDevices(firstTappedLink);

                        if (sourceDevices.Any() && destinationDevices.Any())
                        {
                            // Grouping the devices based on the TLink
                            var groupedSourceDevices = sourceDevices.GroupBy(item => item.GetVisibleTLinkNodeForDevice(null)?.BelridorParent as TLink);
                            var groupedDestinationDevices = destinationDevices.GroupBy(item => item.GetVisibleTLinkNodeForDevice(null)?.BelridorParent as TLink);

                            // Getting common group key (TLink) between source and destination
                            var matchedGroupInSourceAndDestination = groupedSourceDevices.FirstOrDefault(sourceGroupKey => groupedDestinationDevices
                                .Any(destinationGroupKey => destinationGroupKey.Key == sourceGroupKey.Key));

                            // When no TLink is common to both ends, both device lists are kept
                            // whole.
                            if (matchedGroupInSourceAndDestination != null)
                            {
                                // filtering the devices based on the TLink selected
                                sourceDevices = groupedSourceDevices.First(sourceGroup => sourceGroup.Key == matchedGroupInSourceAndDestination.Key);
                                destinationDevices = groupedDestinationDevices.First(destinationGroup => destinationGroup.Key == matchedGroupInSourceAndDestination.Key);
                            }
                        }

                        var reverseOrdering = false; // Determines ordering
                        var sourceDeviceOrders = sourceDevices.SelectMany(device => device.GetLinkOrderOfDeviceAndShadesAfterDevice());
                        var destinationDeviceOrders = destinationDevices.SelectMany(device => device.GetLinkOrderOfDeviceAndShadesAfterDevice());

                        // Reversal applies when some source order directly follows a destination
                        // order: destination orders {3} and source orders {4} give 4 - 1 = 3, a
                        // match. It also applies when the destination has no orders.
                        var anySourceConsecutiveDestinationOrders = sourceDeviceOrders.Any(order => destinationDeviceOrders.Contains(order - 1));

                        if (anySourceConsecutiveDestinationOrders || !destinationDeviceOrders.Any())
                        {
                            reverseOrdering = true;
                        }

                        // The first node is the lowest sort order on the later side: the source
                        // when reversed, otherwise the destination.
                        var firstDestinationTlinkNode = reverseOrdering ? sourceDevices.Select(item => item.GetVisibleTLinkNodeForDevice(null))
                                        .Where(item => item != null).OrderBy(item => item.SortOrder).FirstOrDefault() :
                                      destinationDevices.Select(item => item.GetVisibleTLinkNodeForDevice(null))
                                        .Where(item => item != null).OrderBy(item => item.SortOrder).FirstOrDefault();

                        var candidateDevices = reverseOrdering ? destinationDevices : sourceDevices;
                        // The last node is the highest node on the other side that still sorts
                        // below the first node. For destination nodes {5, 6} and source nodes {2,
                        // 3} without reversal, first is 5 and last is 3. It is null when nothing
                        // sorts below the first node.
                        var lastDestinationTlinkNode = candidateDevices
                                                       .Select(item => item.GetVisibleTLinkNodeForDevice(null))
                                                       .Where(item => item != null)
                                                       .OrderBy(node => node.SortOrder)
                                                       .Where(item => firstDestinationTlinkNode != null && item.SortOrder < firstDestinationTlinkNode.SortOrder)
                                                       .LastOrDefault();

                        TLink newTLink = null;
                        // newTLink stays null and the order stays 0 when neither node is found,
                        // which skips the insert below.
                        var newSortOrder = 0;

                        if (lastDestinationTlinkNode != null)
                        {
                            newTLink = lastDestinationTlinkNode.BelridorParent as TLink;
                            // The tap's position among the tapped wire's child taps is added as an
                            // offset, counted on the reversed list when the ordering is reversed.
                            List<TTapShape> selectedTTapShapes = ttapShape.ParentConnectionShape.ChildTTapShapes.ToList();
                            if (reverseOrdering)
                            {
                                selectedTTapShapes.Reverse();
                            }

                            lastDestinationTlinkNode.GetAssociatedDevice();
                            // The new order follows the last node's device and any shades after
                            // it: if their largest order is 4 and the tap is second in the list,
                            // the result is 4 + 2 = 6.
                            newSortOrder = lastDestinationTlinkNode.GetSortOrderOfDeviceAndShadesAfterDevice().Max() + (selectedTTapShapes.IndexOf(ttapShape) + 1);
                        }
                        else if (firstDestinationTlinkNode != null)
                        {
                            newTLink = firstDestinationTlinkNode.BelridorParent as TLink;

                            // For a power supply output, the last node is the highest node on the
                            // candidate side, with no bound from the first node.
                            if (firstTappedLink is PowerSupplyOutput)
                            {
                                lastDestinationTlinkNode = candidateDevices
                                                            .Select(item => item == null ? null : item.GetVisibleTLinkNodeForDevice(null))
                                                            .Where(item => item != null)
                                                            .OrderBy(node => node.SortOrder)
                                                            .LastOrDefault();
                            }

                            List<TTapShape> selectedTTapShapes = ttapShape.ParentConnectionShape.ChildTTapShapes.ToList();
                            if (reverseOrdering)
                            {
                                selectedTTapShapes.Reverse();
                            }

                            // With no last node the base is 0, so the first tap in the list gets
                            // order 1. Otherwise the order is the last node's order plus the tap's
                            // one-based position.
                            newSortOrder = selectedTTapShapes.IndexOf(ttapShape) + 1 + (lastDestinationTlinkNode != null ? lastDestinationTlinkNode.SortOrder : 0);
                        }

                        int parentFloorPlanId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(ttapShape.GetParentDrawingCanvas());
                        // FirstOrDefault yields null when no sheet matches the tap canvas's sheet
                        // id, and that value is passed on to the insert as it is.
                        GraphicalSheet currentFloorPlan = Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => (int)floor.Id == parentFloorPlanId);

                        // The new order must fall after the last node and no later than the first:
                        // with last 3 and first 5, order 4 is accepted, while order 6 leaves the
                        // status at None.
                        if (newTLink != null && (lastDestinationTlinkNode == null || lastDestinationTlinkNode.SortOrder < newSortOrder))
                        {
                            // firstDestinationTlinkNode is non-null here because a last node can
                            // only be found when a first node exists.
                            if (newSortOrder <= firstDestinationTlinkNode.SortOrder)
                            {
                                DomainDeviceBase destination1 = null;
                                Link connectedLink = null;
                                IGraphicalDomainObject domainObjectToFetchLink = source != null ? source : destination;

                                // Finds a canvas-wired link on a connectable of the non-tap end
                                // and records the device it reaches. The loop stops at a link with
                                // no TLink, or at one whose device sits at the first or last node
                                // of its TLink. Otherwise the variables keep what the final
                                // iterations left.
                                foreach (IConnectable connectable in domainObjectToFetchLink.ConnectionInfo.GetConnectedConnectables())
                                {
                                    connectedLink = connectable.ConnectedTo().FirstOrDefault(connection => connection.ConnectionTypes.Any(
                                                                    type => type.IsSupportedWiredLinkConnectionOnCanvas())) as Link;

                                    if (connectedLink != null)
                                    {
                                        destination1 = connectable.GetDeviceFromConnectable();

                                        if (connectedLink.TLink == null
                                            || connectedLink.TLink.ObservableChildTLinkNodes.First() == destination1.GetVisibleTLinkNodeForDevice(connectedLink)
                                            || connectedLink.TLink.ObservableChildTLinkNodes.Last() == destination1.GetVisibleTLinkNodeForDevice(connectedLink))
                                        {
                                            break;
                                        }
                                    }
                                }

                                // The canvases and the connection-to-sheet mapping are read before
                                // the insert and used in the reloads that follow it.
                                IList<DrawingCanvas> allChildCanvasesForTLinkInPassedEssenceFloorPlan = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(connectedLink);
                                Link sourceTopLink = newTLink.GetAncestorObject(ObjectType.Link) as Link;
                                Dictionary<IConnection, List<GraphicalSheet>> allConnectionSchematicFloorPlanAssociation = connectedLink.GetAllConnectionsFloorPlanMapping(null);

                                // Inserts the node at the computed order and moves the device
                                // assignment; the returned graphical node is what the tap shape is
                                // reattached to.
                                var tlinkNode = newTLink.AddNewTTapAndMoveAssignment(newSortOrder, currentFloorPlan, connectedLink, destination1);
                                var ttapParentShapeDestination = ttapShape.ParentConnectionShape.ConnectionDestination;
                                // When the tapped wire ends at a TLink node, the tap shape is
                                // moved to the new node's graphical object on that node's floor
                                // before the tap connections are reloaded.
                                if (ttapParentShapeDestination.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.TLinkNode) // When tapping from a TTap shape
                                {
                                    var currenttlinkNode = (TLinkNode)tlinkNode.GetAssociatedDomainObject();
                                    ttapShape.ParentGraphicalItem = (GraphicalObjectBase)currenttlinkNode.AssignedGraphicalObjectReadOnlyCollection
                                    .First(gdo => gdo.DefaultParentFloor == ttapParentShapeDestination.ParentGraphicalItem.DefaultParentFloor);

                                    FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(firstTappedLink, allChildCanvasesForTLinkInPassedEssenceFloorPlan);
                                }
                                else // When tapping from a GraphicalDeviceObject on Canvas
                                {
                                    // In this case the reload runs first, and the tap shape is
                                    // then pointed at the returned node itself.
                                    FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(firstTappedLink, allChildCanvasesForTLinkInPassedEssenceFloorPlan);
                                    ttapShape.ParentGraphicalItem = (GraphicalObjectBase)tlinkNode;
                                }
                                // The device's communications link is preferred, and the first
                                // power supply link assignment is the fallback.
                                Link linkAssignedtoCommFunnel = destination1.LinkToCommunicationsMasterDevice;

                                if (linkAssignedtoCommFunnel == null && destination1.ObservablePowerSupplyLinkAssociations.Count() > 0)
                                {
                                    linkAssignedtoCommFunnel = destination1.ObservablePowerSupplyLinkAssociations.First().LinkAssignedTo;
                                }

                                // When the tap was made on the top link but the device belongs to
                                // another link, the remaining steps use the device's link.
                                if (!linkAssignedtoCommFunnel.Equals(sourceTopLink) && firstTappedLink.Equals(sourceTopLink))
                                {
                                    firstTappedLink = linkAssignedtoCommFunnel;
                                }

                                // The non-tap end's connectables on the chosen link receive the
                                // rubber-band shape, and the dropped connection shape is
                                // registered with that link.
                                CommonActionHandler.AssignShapeForRubberBandContinuation(domainObjectToFetchLink.ConnectionInfo.GetConnectedConnectables(firstTappedLink).ToList(), firstTappedLink);
                                connectionShape.AddConnection(firstTappedLink);
                                status = ConnectionStatus.SuccessfulLinkMerge;

                                // Both the top link and the device's link are reloaded with the
                                // mapping read before the insert.
                                CommonActionHandler.ReloadAllConnections(sourceTopLink, linkAssignedtoCommFunnel, allConnectionSchematicFloorPlanAssociation);
                            }
                        }
                    }
                }
                catch (PreValidationException ex)
                {
                    // The failed rule's error code is the key for its message; steps completed
                    // before the throw are not undone here.
                    status = ConnectionStatus.Failed;
                    errorMessage.Add(ex.BusinessRulesErrorCodeEnum, ex.Message);
                }
            }

            return new ConnectionActionResult
            {
                Status = status,
                Errormessage = errorMessage
            };
        }
    }
}
