/*
 * Inserts a device into an existing run at the point where a tap shape sits on a drawn connection,
 * acting as the IConnectionCreator for tap connections. Connect works out which end of the new
 * connection is the tap and gathers the devices at both ends of the tapped connection. From these
 * it picks a lower-bound and an upper-bound TLinkNode and an insertion sort order. When that order
 * lies after the lower bound and no later than the upper one, the TLink inserts a node there, the
 * tap shape is re-parented onto it and the connection is recorded; otherwise the status stays
 * None. GetConnectableToTTap picks the device connectable that becomes the rubber-band
 * continuation point. A validation failure involving a legacy panel triggers a panel conversion
 * and a recursive retry.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds no fields; each call works only from the shape passed in and from shared singletons
    /// such as FloorPlanRenderer, ConnectionData and PowerAssignmentManager.
    /// </summary>
    public class TTapConnectionCreator : IConnectionCreator
    {
        /// <summary>
        /// Returns None when neither end is a graphical domain object, when the tapped connection
        /// itself starts at a tap, or when the computed order falls outside the bounds. Returns
        /// SuccessfulTTap after an insertion, and Failed with the rule code and message on a
        /// PreValidationException; other exceptions are not caught here.
        /// </summary>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            ConnectionStatus connectionStatus = ConnectionStatus.None;
            IDictionary<Enum, string> errorMessage = new Dictionary<Enum, string>();
            IGraphicalDomainObject sourceGraphicalDomainObject = connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
            IGraphicalDomainObject destinationGraphicalDomainObject = connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject;
            // One end is expected to be a device, and the other end is treated as the tap shape.
            if (sourceGraphicalDomainObject != null || destinationGraphicalDomainObject != null)
            {
                try
                {
                    // A null source object means the source end is the tap; otherwise the
                    // destination end is taken as the tap.
                    TTapShape ttapShape = sourceGraphicalDomainObject == null ? (TTapShape)connectionShape.ConnectionSource : (TTapShape)connectionShape.ConnectionDestination;

                    // Prevent the cascaded tapping made case
                    if (ttapShape.ParentConnectionShape.ConnectionSource is TTapShape)
                    {
                        // Leaves the status None and the error map empty, so the caller gets no
                        // failure message for a tap placed on another tap's connection.
                        return new ConnectionActionResult { Status = connectionStatus, Errormessage = errorMessage };
                    }

                    IConnection parentConnection = ttapShape.ParentConnectionShape.GetOwnerConnection();

                    // Devices reachable from each end of the tapped connection, both looked up
                    // against the same owning connection.
                    var connectedDeviceListSource = ttapShape.ParentConnectionShape.ConnectionSource.ParentGraphicalItem.GetConnectedDevices(parentConnection);
                    var connectedDeviceListDestination = ttapShape.ParentConnectionShape.ConnectionDestination.ParentGraphicalItem.GetConnectedDevices(parentConnection);
                    
                    // when the Link included two different green, the smaller sortOrder(it out of the Link) no more to consider 
                    if (connectedDeviceListSource.Any() && connectedDeviceListDestination.Any())
                    {
                        // Groups devices by the TLink that owns each device's visible TLinkNode,
                        // so that devices on different TLinks can be told apart.
                        var groupedSourceDevices = connectedDeviceListSource.GroupBy(item => ((TLinkNode)item.GetVisibleTLinkNodeForDevice() as TLinkNode)?.BelridorParent as TLink);
                        var groupedDestinationDevices = connectedDeviceListDestination.GroupBy(item => ((TLinkNode)item.GetVisibleTLinkNodeForDevice() as TLinkNode)?.BelridorParent as TLink);

                        // Takes the first source group, in source order, whose TLink also appears
                        // among the destination groups. If none matches, both device lists stay
                        // whole.
                        var matchedGroupInSourceAndDestination = groupedSourceDevices.FirstOrDefault(sourceGroupKey =>
                            groupedDestinationDevices.Any(destinationGroupKey => destinationGroupKey.Key == sourceGroupKey.Key));
                        
                        if (matchedGroupInSourceAndDestination != null)
                        {
                            connectedDeviceListSource = groupedSourceDevices.First(sourceGroup => sourceGroup.Key == matchedGroupInSourceAndDestination.Key);
                            connectedDeviceListDestination = groupedDestinationDevices.First(destinationGroup => destinationGroup.Key == matchedGroupInSourceAndDestination.Key);
                        }
                    }

                    bool isTheSmallerDeviceInSortOrder = false;
                    // Flattened link orders of each device together with the shades that follow
                    // it.
                    var orderInSource = connectedDeviceListSource.SelectMany(device => device.GetLinkOrderOfDeviceAndShadesAfterDevice());
                    var destinationDeviceOrders = connectedDeviceListDestination.SelectMany(device => device.GetLinkOrderOfDeviceAndShadesAfterDevice());

                    // The flag is set when some source order directly follows a destination order,
                    // or when the destination side has no orders. For example, destination orders
                    // {3,4} and source order {5} give 5-1=4, so it is true.
                    if (orderInSource.Any(order => destinationDeviceOrders.Contains(order - 1)) || !destinationDeviceOrders.Any())
                    {
                        // for inside green case
                        isTheSmallerDeviceInSortOrder = true;
                    }
                    
                    // The device only one, what about the UpLink which included this 
                    TLinkNode lastDestinationTlinkNode = isTheSmallerDeviceInSortOrder ? connectedDeviceListSource.Select(item => item.GetVisibleTLinkNodeForDevice(parentConnection as Link)).Where(item => item != null).OrderBy(item => item.SortOrder).FirstOrDefault() :
                                                                                         connectedDeviceListDestination.Select(item => item.GetVisibleTLinkNodeForDevice(parentConnection as Link)).Where(item => item != null).OrderBy(item => item.SortOrder).FirstOrDefault();

                    // The upper bound chosen just above is the lowest-ordered node on the side
                    // picked by the flag. This list is the opposite side, which is searched for
                    // the lower bound.
                    IEnumerable<Belridor.Gulliver.DomainObjects.DomainDeviceBase> connectedDeviceListAtBiggerSortOrder = isTheSmallerDeviceInSortOrder ? connectedDeviceListDestination : connectedDeviceListSource;

                    // Keeps the highest-ordered node that still lies before the upper bound. With
                    // the upper bound at 6 and nodes at 2, 4 and 7, this yields 4. The filter also
                    // ensures the upper bound is non-null whenever this result is non-null.
                    TLinkNode firstDestinationTlinkNode = connectedDeviceListAtBiggerSortOrder.Select(item => item.GetVisibleTLinkNodeForDevice()).Where(item => item != null).OrderBy(node => node.SortOrder)
                                                                      .Where(item => lastDestinationTlinkNode != null && item.SortOrder < lastDestinationTlinkNode.SortOrder).LastOrDefault();
                    TLink parentTlink = null;
                    int tappingOrder = 0;

                    if (firstDestinationTlinkNode != null)
                    {
                        parentTlink = firstDestinationTlinkNode.BelridorParent as TLink;
                        // Counts only this tap and sibling taps whose connections are already
                        // committed, so uncommitted rubber-band taps do not shift the index.
                        List<TTapShape> childTTapShapes = ttapShape.ParentConnectionShape.ChildTTapShapes.Where(t => t.Equals(ttapShape) || (t.ConnectedShape is ConnectionShape && ((ConnectionShape)t.ConnectedShape).IsCommited)).ToList();
                        if (isTheSmallerDeviceInSortOrder)
                        {
                            // Reversing makes the index count from the other end of the drawn
                            // connection when the flag is set.
                            childTTapShapes.Reverse();
                        }

                        firstDestinationTlinkNode.GetAssociatedDevice();
                        // Places the new device after the lower-bound device and its trailing
                        // shades. For example, orders {4,5} with this tap second in the list give
                        // 5+2=7.
                        tappingOrder = firstDestinationTlinkNode.GetSortOrderOfDeviceAndShadesAfterDevice().Max() + (childTTapShapes.IndexOf(ttapShape) + 1);
                    }
                    else if (lastDestinationTlinkNode != null)
                    {
                        parentTlink = lastDestinationTlinkNode.BelridorParent as TLink;
                        // No lower bound was found before the upper bound, so the parent TLink
                        // comes from the upper bound instead. Any lower bound found below is taken
                        // without comparing it to the upper bound.
                        if (parentConnection is PowerSupplyOutput)
                        {
                            // insert within the Sequence Moudule (the main device has been consider above)
                            firstDestinationTlinkNode = connectedDeviceListAtBiggerSortOrder.Select(item => TLinkNode.GetTLinkNodeOfDevice(item)).Where(item => item != null).OrderBy(node => node.SortOrder).LastOrDefault();
                        }
                        else
                        {
                            // For a link owned by an enclosure device on a DIN-rail panel, the
                            // lower bound becomes the last panel device, in link order, whose
                            // visible node sits on the same TLink.
                            Link parentLink = (Link)parentTlink.GetAncestorObject(ObjectType.Link);

                            if (parentLink.ConnectionOwner != null)
                            {
                                var enclosure = (Enclosure)((EnclosureDevice)parentLink.ConnectionOwner).BelridorParent;
                                if (enclosure.IsQSDinRailPanel || enclosure.IsLVDinRailPanel)
                                {
                                    firstDestinationTlinkNode = enclosure.ObservableEnclosureDevices.OrderBy(device => device.GetLinkOrder())
                                                                         .Select(ed => ed.GetVisibleTLinkNodeForDevice()).Where(node => node != null && node.BelridorParent == parentTlink)
                                                                         .LastOrDefault();
                                }
                            }
                        }


                        List<TTapShape> childTTapShapes = ttapShape.ParentConnectionShape.ChildTTapShapes.Where(t => t.Equals(ttapShape) || (t.ConnectedShape is ConnectionShape && ((ConnectionShape)t.ConnectedShape).IsCommited)).ToList();
                        if (isTheSmallerDeviceInSortOrder)
                        {
                            childTTapShapes.Reverse();
                        }

                        // Without a lower bound, this counts from zero, so the first tap gets
                        // order 1.
                        tappingOrder = childTTapShapes.IndexOf(ttapShape) + 1 + (firstDestinationTlinkNode != null ? firstDestinationTlinkNode.SortOrder : 0);
                    }

                    int parentFloorPlanId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(ttapShape.GetParentDrawingCanvas());
                    GraphicalSheet gs = Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => floor.Id == parentFloorPlanId);

                    // determine parent
                    if (parentTlink != null)
                    {
                        // The upper bound is always non-null here, because it either produced the
                        // parent TLink or filtered the lower bound. For example, with the lower
                        // bound at 4 and the upper bound at 6, order 5 inserts, while order 7
                        // leaves the status None.
                        if (firstDestinationTlinkNode == null || firstDestinationTlinkNode.SortOrder < tappingOrder)
                        {
                            // Do not give null pointer error in case of SST
                            if (tappingOrder <= lastDestinationTlinkNode.SortOrder)
                            {
                                Link link = parentTlink.GetAncestorObject(ObjectType.Link) as Link;
                                // The canvases are collected before insertion so they can still be
                                // redrawn if the node lands on a different Link.
                                IList<DrawingCanvas> drawingCanvases = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(link);
                                if (link != null)
                                {
                                    IGraphicalDomainObject graphicalDomainObject = sourceGraphicalDomainObject == null ? destinationGraphicalDomainObject : sourceGraphicalDomainObject;
                                    // Chosen against the original connection; it is replaced below
                                    // if the insertion moves the node to another Link.
                                    IConnectable connectable = GetConnectableToTTap(graphicalDomainObject, parentConnection);

                                    // This flag is set,so that we want to restrict upward power assignment to other device
                                    PowerAssignmentManager.IsUpstreamPowerEnabledInDeviceRearrangement = false;
                                    // Upstream power rearrangement is switched off only around
                                    // this insertion call and is switched back on right after it.
                                    GraphicalTLinkNode node;
                                    try
                                    {
                                        node = parentTlink.AddNewTTapConnection(link, graphicalDomainObject, tappingOrder);
                                    }
                                    finally
                                    {
                                        PowerAssignmentManager.IsUpstreamPowerEnabledInDeviceRearrangement = true;
                                    }

                                    Link link2 = (Link)node.AssociatedDomainObject.GetAncestorObject(ObjectType.Link);
                                    // The inserted node can end up on a different Link than the
                                    // one found earlier. In that case the connectable is re-chosen
                                    // for the new Link and the tap link shape is reloaded on the
                                    // collected canvases.
                                    if (link != link2)
                                    {
                                        link = link2;
                                        connectable = graphicalDomainObject.ConnectionInfo.GetConnectedConnectables(link).FirstOrDefault();
                                        FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(link, drawingCanvases);
                                    }

                                    IDrawableShape ttapParentShapeDestination = ttapShape.ParentConnectionShape.ConnectionDestination;
                                    // When the tapped connection ends on a TLink item, the tap is
                                    // attached to the new node's graphical object on that item's
                                    // floor. Otherwise it is attached to the node itself, and
                                    // cross-floor notes for the device are refreshed.
                                    if (ttapParentShapeDestination.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.TLinkNode)
                                    {
                                        TLinkNode tln = (TLinkNode)node.GetAssociatedDomainObject();
                                        ttapShape.ParentGraphicalItem = tln.AssignedGraphicalObjectReadOnlyCollection.First(gdo => gdo.DefaultParentFloor == ttapParentShapeDestination.ParentGraphicalItem.DefaultParentFloor);
                                    }
                                    else
                                    {
                                        ttapShape.ParentGraphicalItem = node;
                                        List<GraphicalDomainObjectBase> gdo = new List<GraphicalDomainObjectBase>() { graphicalDomainObject as GraphicalDomainObjectBase };
                                        DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(gdo);
                                    }


                                    // Records the connection on the shape before reporting
                                    // success. The continuation connectable set next may be null
                                    // when GetConnectableToTTap finds no match.
                                    connectionShape.AddConnection(parentConnection);
                                    connectionStatus = ConnectionStatus.SuccessfulTTap;

                                    // Set this on ongoing state
                                    Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = connectable;
                                }
                            }
                        } // else yellow tap to black scenario
                    }

                }
                catch (PreValidationException preException)
                {
                    // Only an invalid-device-connection rule can trigger the legacy-panel path.
                    if (preException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidDeviceConnection)
                    {
                        // Retries only when an end is a legacy panel and the conversion reports
                        // success, so an unconverted panel is not retried.
                        if ((LegacyPanelConverter.IsLegacyPanel(sourceGraphicalDomainObject?.GetAssociatedDomainObject()) ||
                            LegacyPanelConverter.IsLegacyPanel(destinationGraphicalDomainObject?.GetAssociatedDomainObject())) &&
                            LegacyPanelConverter.ConvertToCompatibleLegacyPanel(connectionShape))
                        {
                            // The retry's status and errors replace this call's result entirely.
                            ConnectionActionResult connectionResult = Connect(connectionShape);
                            connectionStatus = connectionResult.Status;
                            errorMessage = connectionResult.Errormessage;
                            return new ConnectionActionResult { Status = connectionStatus, Errormessage = errorMessage };
                        }
                    }
                    // Any other validation failure is reported with its rule code as the key. Only
                    // one entry is added per call.
                    connectionStatus = ConnectionStatus.Failed;
                    errorMessage.Add(preException.BusinessRulesErrorCodeEnum, preException.Message);
                }
            }
            return new ConnectionActionResult { Status = connectionStatus, Errormessage = errorMessage };
        }

        /// <summary>
        /// Returns the first connectable of the device whose connection types match the tapped
        /// connection, or null for any connection that is neither a Link nor a PowerSupplyOutput.
        /// </summary>
        IConnectable GetConnectableToTTap(IGraphicalDomainObject graphicalObjectToTTap, IConnection parentConnection)
        {
            var connectables = graphicalObjectToTTap.ConnectionInfo.GetConnectablesThatCanConnect();
            if (parentConnection is Link)
            {
                // Matches on the Link's LinkType, so a connectable for a different link type is
                // skipped even if it can connect.
                return connectables.FirstOrDefault(connectable => connectable.ConnectionTypes.Any(type => type is LinkConnection linkConnection && linkConnection.LinkType == ((Link)parentConnection).LinkInfo.LinkType));
            }
            else if (parentConnection is PowerSupplyOutput)
            {
                // A power-supply output only matches a connectable that offers the
                // PowerSupplyOutput connection type.
                return connectables.FirstOrDefault(connectable => connectable.ConnectionTypes.Any(type => type == OutputConnection.PowerSupplyOutput));
            }
            else
                return null;
        }
    }
}
