/*
 * Merges the wired links of two device shapes when a wire is drawn between them on a floor plan
 * canvas. Connect first finds the link and device on each side, using the shape's connected
 * connectables or, failing that, a compatible link on the owning device. It then either moves one
 * side's T-link branch onto the other link or asks the project domain to merge both links. Finally
 * it reloads the connection shapes on every sheet that showed the replaced link. It reads and
 * writes the ConnectionData singleton and briefly overrides the static TLink.LinkAssignmentType.
 * Each sheet mapping is taken before the link changes, because the reload needs the sheets that
 * showed the old connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Connection creator used when both ends of a drawn wire can be reached from an existing wired
    /// link; the result status tells the caller whether a merge took place.
    /// </summary>
    public class MergeLinkCreator : IConnectionCreator
    {
        /// <summary>
        /// Pairs a link with the device that sits on it. Both merge paths and the reload step need
        /// the pair to locate the device's T-link node.
        /// </summary>
        private struct MergeLinkParam
        {
            public Link Link;            
            public DomainDeviceBase DeviceOnLink;
        }

        /// <summary>
        /// Returns status None with no errors when either side cannot be resolved to a link. A
        /// PreValidationException from the domain becomes status Failed, with its message keyed by
        /// the business rule code. Any other exception reaches the caller.
        /// </summary>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            ConnectionStatus status = ConnectionStatus.None;
            IDictionary<Enum, string> errorMessage = new Dictionary<Enum, string>();

            try
            {
                // Both ends are cast to IGraphicalDomainObject; a parent item of any other type
                // throws InvalidCastException, which is not caught here.
                IGraphicalDomainObject sourceDeviceShape = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
                IGraphicalDomainObject destinationDeviceShape = (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem;

                Link mergedLink = null;

                MergeLinkParam? sourceLinkParam;
                MergeLinkParam? destinationLinkParam;

                //In case of BACnet, Shade power HWI may have communication and power connection simultaneously.
                //So if connection selected is power supply output, then create merge link on power association link.
                if ((sourceDeviceShape.IsShadePowerSupplyDevice() || destinationDeviceShape.IsShadePowerSupplyDevice()) && CoreInfrastructure.Singleton<ConnectionData>.Instance.SelectedConnection is PowerSupplyOutput)
                {
                    // The selected connection is read again from the singleton; the condition
                    // above has already confirmed that it is a PowerSupplyOutput.
                    PowerSupplyOutput powerSupplyOutputConnection = (PowerSupplyOutput)CoreInfrastructure.Singleton<ConnectionData>.Instance.SelectedConnection;

                    //Link creator is used for BACnet TLink as well as regular TLink. Merge link and recreating TTaplink creates problem while drawing power connection.
                    //Perform regular TLink connection if power association is not assigned, as TLINK and TTAPLINK creation is different.
                    if (powerSupplyOutputConnection.ObservableAssignedPowerDrawnDevices.Count == 0)
                    {
                        PowerSupplyTLink powerSupplyTLinkOfConnection = powerSupplyOutputConnection.GetPowerSupplyTLink();
                        // The link that owns the output's power supply T-link is the link that
                        // receives the merge.
                        mergedLink = (Link)powerSupplyTLinkOfConnection.GetAncestorObject(ObjectType.Link);

                        // The source side is used by default. The destination is used instead when
                        // the output's own device is drawn by the source shape, so the other
                        // device's link is always the one looked up.
                        ConnectionInfo connectionInfo = sourceDeviceShape.ConnectionInfo;

                        //while renderer, source device on power association could be target connectable for power connection or communication connectable
                        if (((DomainDeviceBase)powerSupplyOutputConnection.BelridorParent).DefaultAssignedGraphicalObject == sourceDeviceShape)
                        {
                            //power supply shade device connection based
                            connectionInfo = destinationDeviceShape.ConnectionInfo;
                        }

                        //Handle shade power HWI as communication master along with TLINK - if shadepower device is assigned to link as communication master along with power supply output, merge com master link for two shade power supply devices.
                        sourceLinkParam = GetMergeLinkParamForConnectable(connectionInfo);
                        if (!sourceLinkParam.HasValue)
                        {
                            return new ConnectionActionResult { Status = status, Errormessage = errorMessage };
                        }
                        // Canvases are gathered before the assignment moves, so the T-tap shape is
                        // drawn on every sheet that showed the source link.
                        IList<DrawingCanvas> drawingCanvasForPowerAssociationLink = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(sourceLinkParam.Value.Link);
                        // The mapping of the merged link's connections to sheets is taken before
                        // the move changes those connections.
                        Dictionary<IConnection, List<GraphicalSheet>> connectionFloorPlanMapping = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(mergedLink);

                        ((TLink)powerSupplyTLinkOfConnection).MoveAssignmentFrom(null, sourceLinkParam.Value.Link, sourceLinkParam.Value.DeviceOnLink);

                        FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(powerSupplyOutputConnection, drawingCanvasForPowerAssociationLink);

                        // A device with no communication master link falls back to the link of its
                        // first power supply association.
                        Link communicationMasterLink = sourceLinkParam.Value.DeviceOnLink.LinkToCommunicationsMasterDevice;

                        if (communicationMasterLink == null && sourceLinkParam.Value.DeviceOnLink.ObservablePowerSupplyLinkAssociations.Count() > 0)
                        {
                            communicationMasterLink = sourceLinkParam.Value.DeviceOnLink.ObservablePowerSupplyLinkAssociations.First().LinkAssignedTo;
                        }

                        // Reloading is skipped when the device's link already is the merged link.
                        if (!communicationMasterLink.Equals(mergedLink))
                        {
                            CommonActionHandler.ReloadAllConnections(mergedLink, communicationMasterLink, connectionFloorPlanMapping);
                        }

                        //Connection made on canvas is not required.
                        //Canvas is already refreshed based on source link.
                        connectionShape.AddConnection(powerSupplyOutputConnection);

                        status = ConnectionStatus.SuccessfulLinkMerge;

                        return new ConnectionActionResult { Status = status, Errormessage = errorMessage };
                    }
                    else
                    {
                        // An output that already has assigned power-drawn devices is left
                        // unchanged, and status None is returned.
                        return new ConnectionActionResult { Status = status, Errormessage = errorMessage };
                    }
                }

                // General path: resolve each side from its connected connectables first.
                sourceLinkParam = GetMergeLinkParamForConnectable(sourceDeviceShape.ConnectionInfo);

                if (!sourceLinkParam.HasValue)
                {
                    // When the source shape has no link of its own, the destination's link decides
                    // which link types to look for on the source device.
                    destinationLinkParam = GetMergeLinkParamForConnectable(destinationDeviceShape.ConnectionInfo);

                    if (destinationLinkParam.HasValue)
                    {
                        IEnumerable<LinkType> linkTypeToCompareWithConnectionOwner = GetLinkTypeFromLinkOfConnectable(destinationLinkParam.Value.Link);

                        // Can still yield null, in which case no merge happens.
                        sourceLinkParam = GetMergeLinkParamForConnectionOwner(sourceDeviceShape.ConnectionInfo, linkTypeToCompareWithConnectionOwner);
                    }
                }
                else
                {
                    // Mirror of the branch above, with the source's link deciding the link types
                    // for the destination.
                    destinationLinkParam = GetMergeLinkParamForConnectable(destinationDeviceShape.ConnectionInfo);

                    if (!destinationLinkParam.HasValue)
                    {
                        IEnumerable<LinkType> linkTypeToCompareWithConnectionOwner = GetLinkTypeFromLinkOfConnectable(sourceLinkParam.Value.Link);

                        destinationLinkParam = GetMergeLinkParamForConnectionOwner(destinationDeviceShape.ConnectionInfo, linkTypeToCompareWithConnectionOwner);
                    }
                }

                // Both sides must resolve; otherwise nothing changes and status stays None.
                if (sourceLinkParam.HasValue && destinationLinkParam.HasValue)
                {
                    IConnection parentConnectionToRecreateCanvasConnections = null;

                    // The first choice is used when the destination device hangs on a T-link
                    // branch other than its link's main TLink: that branch is moved onto the
                    // source link.
                    TLink tLinkOfDestinationConnectableOnDestinationLink = GetTLinkOfDeviceOnGivenLink(destinationLinkParam.Value.Link, destinationLinkParam.Value.DeviceOnLink);

                    if (tLinkOfDestinationConnectableOnDestinationLink != null && destinationLinkParam.Value.Link.TLink != tLinkOfDestinationConnectableOnDestinationLink)
                    {
                        Dictionary<IConnection, List<GraphicalSheet>> connectionFloorPlanMapping = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(sourceLinkParam.Value.Link);

                        Link movedLink = tLinkOfDestinationConnectableOnDestinationLink.MoveAssignmentFrom(destinationLinkParam.Value.DeviceOnLink, sourceLinkParam.Value.Link, sourceLinkParam.Value.DeviceOnLink);

                        // MoveAssignmentFrom may return null, and then the destination link is
                        // taken as the surviving link.
                        mergedLink = movedLink != null ? movedLink : destinationLinkParam.Value.Link;

                        parentConnectionToRecreateCanvasConnections = GetParentConnectionToRecreateCanvasConnections(destinationLinkParam.Value);

                        // Connections that were drawn for the source link are redrawn for the
                        // surviving link on the sheets recorded before the move.
                        CommonActionHandler.ReloadAllConnections(sourceLinkParam.Value.Link, mergedLink, connectionFloorPlanMapping);
                    }
                    else
                    {
                        // Same test with the roles swapped. The variable now holds the source
                        // device's T-link, and a branch move goes onto the destination link.
                        tLinkOfDestinationConnectableOnDestinationLink = GetTLinkOfDeviceOnGivenLink(sourceLinkParam.Value.Link, sourceLinkParam.Value.DeviceOnLink);

                        if (tLinkOfDestinationConnectableOnDestinationLink != null && sourceLinkParam.Value.Link.TLink != tLinkOfDestinationConnectableOnDestinationLink)
                        {
                            Dictionary<IConnection, List<GraphicalSheet>> connectionFloorPlanMapping = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(destinationLinkParam.Value.Link);

                            Link movedLink = tLinkOfDestinationConnectableOnDestinationLink.MoveAssignmentFrom(sourceLinkParam.Value.DeviceOnLink, destinationLinkParam.Value.Link, destinationLinkParam.Value.DeviceOnLink);

                            mergedLink = movedLink != null ? movedLink : sourceLinkParam.Value.Link;

                            parentConnectionToRecreateCanvasConnections = GetParentConnectionToRecreateCanvasConnections(sourceLinkParam.Value);

                            CommonActionHandler.ReloadAllConnections(destinationLinkParam.Value.Link, mergedLink, connectionFloorPlanMapping);
                        }
                    }

                    // No T-link branch could be moved, so the two whole links are merged in the
                    // domain.
                    if (mergedLink == null)
                    {
                        Dictionary<IConnection, List<GraphicalSheet>> sourceLinkConnectionFloorPlanMapping = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(sourceLinkParam.Value.Link);
                        Dictionary<IConnection, List<GraphicalSheet>> destinationLinkConnectionFloorPlanMapping = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(destinationLinkParam.Value.Link);

                        // LinkAssignmentType is static. It is set to LinkObject only for the merge
                        // call and restored in finally, even when MergeLinks throws a
                        // PreValidationException.
                        LinkAssignmentType existingLinkAssignmentType = TLink.LinkAssignmentType;
                        try
                        {
                            TLink.LinkAssignmentType = LinkAssignmentType.LinkObject;
                            // The merge always runs on the first domain of the fetched project.
                            mergedLink = Project.Fetch().GetDomains().First().MergeLinks(sourceLinkParam.Value.Link, destinationLinkParam.Value.Link, sourceLinkParam.Value.DeviceOnLink, destinationLinkParam.Value.DeviceOnLink);
                        }
                        finally
                        {
                            TLink.LinkAssignmentType = existingLinkAssignmentType;
                        }

                        // When the source link survives, only the destination link's connections
                        // need to be redrawn.
                        if (mergedLink == sourceLinkParam.Value.Link)
                        {
                            parentConnectionToRecreateCanvasConnections = GetParentConnectionToRecreateCanvasConnections(sourceLinkParam.Value);
                            CommonActionHandler.ReloadAllConnections(destinationLinkParam.Value.Link, mergedLink, destinationLinkConnectionFloorPlanMapping);
                        }
                        else
                        {
                            parentConnectionToRecreateCanvasConnections = GetParentConnectionToRecreateCanvasConnections(destinationLinkParam.Value);

                            CommonActionHandler.ReloadAllConnections(sourceLinkParam.Value.Link, mergedLink, sourceLinkConnectionFloorPlanMapping);

                            // The merge may return a third link, and then both old links'
                            // connections are redrawn onto it.
                            if (mergedLink != destinationLinkParam.Value.Link)
                            {
                                CommonActionHandler.ReloadAllConnections(destinationLinkParam.Value.Link, mergedLink, destinationLinkConnectionFloorPlanMapping);
                            }
                        }
                    }

                    // Rubber band continuation is tried from the destination's connectables first.
                    // The source side is used only if no shape was assigned.
                    CommonActionHandler.AssignShapeForRubberBandContinuation(destinationDeviceShape.ConnectionInfo.GetConnectedConnectables(parentConnectionToRecreateCanvasConnections).ToList(), parentConnectionToRecreateCanvasConnections);

                    if (CoreInfrastructure.Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued == null)
                    {
                        CommonActionHandler.AssignShapeForRubberBandContinuation(sourceDeviceShape.ConnectionInfo.GetConnectedConnectables(parentConnectionToRecreateCanvasConnections).ToList(), parentConnectionToRecreateCanvasConnections);
                    }

                    // Every path that reaches this line has set the parent connection, either in a
                    // branch move or in the domain merge.
                    connectionShape.AddConnection(parentConnectionToRecreateCanvasConnections);

                    status = ConnectionStatus.SuccessfulLinkMerge;
                }
            }
            catch (PreValidationException error)
            {
                status = ConnectionStatus.Failed;
                errorMessage.Add(error.BusinessRulesErrorCodeEnum, error.Message);
            }

            return new ConnectionActionResult { Status = status, Errormessage = errorMessage };
        }

        /// <summary>
        /// Picks the connection that canvas shapes are rebuilt from. If the device's T-link node on
        /// the link sits under a PowerSupplyTLink, that T-link's power supply output is used;
        /// otherwise the link itself is used.
        /// </summary>
        private IConnection GetParentConnectionToRecreateCanvasConnections(MergeLinkParam mergeLinkParam)
        {
            TLinkNode tLinkNodeOfDevice = TLinkNode.GetTLinkNodeOfDevice(mergeLinkParam.DeviceOnLink, mergeLinkParam.Link);
            if (tLinkNodeOfDevice != null)
            {
                if (tLinkNodeOfDevice.GetAncestorObject(ObjectType.PowerSupplyTLink) is PowerSupplyTLink powerSupplyTLink)
                {
                    return powerSupplyTLink.PowerSupplyOutput;
                }
            }

            return mergeLinkParam.Link;
        }

        /// <summary>
        /// Commissioning-only link types can match two types of link on the other device, tried in
        /// this order: CommunicationUnspecified, then CommunicationMasterOnlyForRemoteUpdate. Every
        /// other type matches only itself.
        /// </summary>
        private IEnumerable<LinkType> GetLinkTypeFromLinkOfConnectable(Link connectableLink)
        {
            List<LinkType> linkTypes = new List<LinkType>();
            LinkType linkType = connectableLink.LinkInfo.LinkType;

            if (linkType == LinkType.CommunicationForCommissioningOnly || linkType == LinkType.CommunicationForCommissioningOnlyForLightLinking)
            {
                linkTypes.Add(LinkType.CommunicationUnspecified);
                linkTypes.Add(LinkType.CommunicationMasterOnlyForRemoteUpdate);
            }
            else
            {
                linkTypes.Add(connectableLink.LinkInfo.LinkType);
            }

            return linkTypes;
        }

        /// <summary>
        /// Returns null when the shape offers no supported wired link connection type, or when none
        /// of its connectables is wired to a Link.
        /// </summary>
        private MergeLinkParam? GetMergeLinkParamForConnectable(ConnectionInfo connectionInfo)
        {
            MergeLinkParam? mergeLinkParam = null;

            if (connectionInfo.ConnectableConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas()))
            {
                List<MergeLinkParam> mergeLinkParameters = new List<MergeLinkParam>();

                //Check if the connection is coming from communication connectable or other connectable connection
                //Only connecting 2 communication is needed for communication master link merge and not other connectable (e.g. fc6s)
                IList<IConnectable> connectableList = connectionInfo.GetConnectedConnectables().ToList();
                //Fetch Link object from the list of connectable
                foreach (IConnectable connectable in connectableList)
                {
                    // Only the first supported wired connection of each connectable counts. A
                    // connection that is not a Link becomes null through the cast and is skipped.
                    Link link = connectable.ConnectedTo().FirstOrDefault(connection => connection.ConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas())) as Link;
                    //If the connectable has connected to link object, then get the device associated to the connectable.
                    if (link != null)
                    {
                        DomainDeviceBase device = connectable.GetDeviceFromConnectable();
                        mergeLinkParameters.Add(new MergeLinkParam { Link = link, DeviceOnLink = device });
                    }
                }

                if (mergeLinkParameters.Count > 0)
                {
                    // After sorting by link order, the device with order 0 is taken if there is
                    // one; otherwise the device with the highest order is taken. Example: orders
                    // 0, 2, 3 give the order 0 entry; orders 1, 2 give the order 2 entry.
                    mergeLinkParameters = mergeLinkParameters.OrderBy((parameter) => parameter.DeviceOnLink.GetLinkOrder()).ToList();
                    mergeLinkParam = (mergeLinkParameters.First().DeviceOnLink.GetLinkOrder() == 0) ? mergeLinkParameters.First() : mergeLinkParameters.Last();
                }
            }

            return mergeLinkParam;
        }

        /// <summary>
        /// The first link type that yields a compatible link wins. DeviceOnLink is null when the
        /// connection's owner is not a DomainDeviceBase.
        /// </summary>
        private MergeLinkParam? GetMergeLinkParamForConnectionOwner(ConnectionInfo connectionInfo, IEnumerable<LinkType> destinationLinkTypes)
        {
            MergeLinkParam? mergeLinkParam = null;
            IConnection connection = null;

            //iterate through all the distinct link types which link creator supports if regular communication name does not return any connection (e.g. FC6).
            //Search with custom link name if there is no compatible connection for regular communication name.
            foreach (LinkType linkType in destinationLinkTypes)
            {
                connection = connectionInfo.GetCompatibleLinkForConnection(linkType);

                if (connection != null)
                {
                    mergeLinkParam = new MergeLinkParam { Link = (Link)connection, DeviceOnLink = connection.ConnectionOwner as DomainDeviceBase };
                    break;
                }
            }

            return mergeLinkParam;
        }

        /// <summary>
        /// Returns null when the link needs no T-tap link or when the device has no visible T-link
        /// node on it. Otherwise it returns the node's parent cast to TLink.
        /// </summary>
        private TLink GetTLinkOfDeviceOnGivenLink(Link link, DomainDeviceBase device)
        {
            TLink tLink = null;

            if (link.RequiresTTapLink)
            {
                TLinkNode tLinkNode = device.GetVisibleTLinkNodeForDevice(link);

                if (tLinkNode != null)
                {
                    tLink = (TLink)tLinkNode.BelridorParent;
                }
            }

            return tLink;
        }
    }
}
