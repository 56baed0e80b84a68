/*
 * Attaches connectables such as devices, link nodes and fixture assignments to an owner's
 * connections, and detaches or moves them when enclosure devices are split or replaced. The
 * Connect overloads walk each connectable's connection types and choose one path per type: merging
 * switch legs for receptacles, taking any free connection on the owner, restoring a connection by
 * its order after an undo, or connecting to a given connection. Every actual attachment goes
 * through MakeActualConnectionInternal, which turns a PreValidationException into a return value
 * instead of letting it propagate. SplitLinksFor, ReConnectLinksFor and the unassign methods
 * rearrange links and power supply outputs. The singleton holds no state of its own; all changes
 * land on the domain objects.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// One shared instance is reached through Instance; the private constructor keeps other code
    /// from creating more.
    /// </summary>
    public class ConnectionStrategyUtility : Singleton<ConnectionStrategyUtility>
    {
        private ConnectionStrategyUtility()
        {

        }
        /// <summary>
        /// Returns true if at least one live connectable of the owner got connected, and false if
        /// none did or the owner offers none. Deleted connectables and those that cannot connect on
        /// the canvas are dropped, and Distinct keeps the same one from being connected twice.
        /// </summary>
        internal bool Connect(IConnection connection, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, int? orderOnLink = null, bool isLinkReversingRequired = true, bool overwriteConnected = false)
        {
            var domainObjects = connectableOwner.GetConnectables().Where(connectable => !connectable.IsDeleted && connectable.CanConnectOnCanvas).Distinct().ToList();
            bool? flag = null;
            foreach (var connectable in domainObjects)
            {
                bool currentConnectableflag = true;
                currentConnectableflag = Connect(connection, connectionOwner, connectable, orderOnLink, isLinkReversingRequired, overwriteConnected);
                // Folds the results as a logical OR: the first result seeds the flag and a later
                // true replaces a false. For example, results true,false,false give true, and
                // false,false,true also give true.
                flag = (flag == null) ? currentConnectableflag : (((bool)flag) ? (bool?)true : currentConnectableflag);
            }
            // With no connectables the flag stays null, so this check returns false instead of
            // casting null to bool.
            if (domainObjects.Any())
            {
                return (bool)flag;
            }
            return false;
        }

        /// <summary>
        /// Tries each connection type of the connectable in turn and stops at the first type that
        /// ends up connected. The result is the value left by the last type tried, and it stays
        /// true when every type was skipped.
        /// </summary>
        internal bool Connect(IConnection connection, IConnectionOwner connectionOwner, IConnectable connectable, int? orderOnLink = null, bool isLinkReversingRequired = true, bool overwriteConnected = false)
        {
            bool supportedConnectionFound = true;
            foreach (var connectionType in connectable.ConnectionTypes)
            {
                if (overwriteConnected && !connectable.CanAllowMultipleConnections(connectionType))
                {
                    // overwriteConnected replaces the connectable's existing connection of this
                    // type instead of refusing: it is disconnected first.
                    connectable.ConnectedTo(connectionType).ToList().ForEach(existing => existing.Disconnect(connectable));
                }
                if (connectable.ConnectedTo(connectionType).Any() && !connectable.CanAllowMultipleConnections(connectionType))
                {
                    // If the connectable is already connected and does not support multiple connections, don't try to connect it again.
                    supportedConnectionFound = false;
                }
                else if (DomainObjectUtilities.GetDeviceFromConnectable(connectable) is DomainDeviceBase device && device.IsShadeEnclosureDevice() && connectionType is LinkConnection)
                {
                    // Shade enclosure device are not connected using a link and hence will be skipped.
                    continue;
                }
                else if (connectionType == OutputConnection.ReceptacleConnection)
                {
                    // A receptacle output creates no connection object; the fixture's switch leg
                    // is merged into the receptacle's switch leg instead.
                    supportedConnectionFound = CreateReceptacleConnection(connectionOwner, connectable);
                }
                else if (connection == null)
                {
                    // No target connection was given, so any free connection of the matching type
                    // on the owner is used.
                    supportedConnectionFound = Connect(connectionOwner, connectable, connectionType);
                }
                else if (connection.IsDeleted) // Handle the undo option while deleting a fixture assignment
                {
                    // The connection being restored is matched by its Order among the owner's
                    // current connections of this type.
                    IConnection restoredConnection = connectionOwner.GetConnections(connectionType).Connections.Where(conn => conn.Order == connection.Order).FirstOrDefault();
                    // When there is no match or reconnecting to it fails validation, this falls
                    // back to any free connection; on success supportedConnectionFound keeps its
                    // previous value.
                    if (restoredConnection == null || ConnectionStrategyUtility.Instance.MakeActualConnectionInternal(restoredConnection, ConnectionParametersFactory.GetConnectionParameters(restoredConnection, connectable)) != null)
                    {
                        supportedConnectionFound = Connect(connectionOwner, connectable, connectionType);
                    }
                }
                else
                {
                    if (connection.ConnectionOwner is ILinkConnectionOwner linkOwner)
                    {
                        // A link owner may return a different connection that suits this
                        // connectable, so the type check and the connect call both use the
                        // converted one.
                        connection = linkOwner.ConvertToCompatibleConnection(connection, connectable);
                    }
                    if (connection.ConnectionTypes.Contains(connectionType))
                    {
                        // A null exception means success; orderOnLink and isLinkReversingRequired
                        // reach the connection only on this path.
                        supportedConnectionFound = ConnectionStrategyUtility.Instance.MakeActualConnectionInternal(connection, ConnectionParametersFactory.GetConnectionParameters(connection, connectable, orderOnLink, isLinkReversingRequired)) == null;
                    }
                    else
                    {
                        supportedConnectionFound = false;
                    }

                    if (supportedConnectionFound)
                    {
                        // Only connections that were actually made are recorded with
                        // ReplaceDeviceContext.
                        ReplaceDeviceContext.Instance.AddNewlyCreatedConnections(connection);
                    }
                }
                // Ends the loop once a type has succeeded and left the connectable attached, so
                // the remaining connection types are not tried.
                if (supportedConnectionFound && connectable.ConnectedTo(connectionType).Count() > 0)
                {
                    break;
                }
            }
            return supportedConnectionFound;
        }

        /// <summary>
        /// Connects to the first connection on the owner that still allows more connectables and
        /// accepts this one without a validation error. Returns false when the owner reports an
        /// error or has no connections, when the connectable is already attached to this owner, or
        /// when it is attached elsewhere and may hold only one connection.
        /// </summary>
        private bool Connect(IConnectionOwner connectionOwner, IConnectable connectable, ConnectionType connectionType)
        {
            bool flag = false;
            ConnectionResult result = connectionOwner.GetConnections(connectionType);
            if (result.ConnectionErrorCode == ConnectionErrorCode.NoError && result.Connections.Count() > 0)
            {
                if (connectable.ConnectedTo(connectionType).Count() > 0)
                {
                    if (connectable.ConnectedTo(connectionType).Any(conn => conn.ConnectionOwner.Equals(connectionOwner)) || !connectable.CanAllowMultipleConnections(connectionType))
                    {
                        // Return value of `Connect(IConnection connection, IConnectionOwner connectionOwner, IConnectable connectable)` depends on return value of this function.
                        // The flag indicates if a new connection has been successfully established. 
                        return false;
                    }
                }

                // ToList fixes the candidate list before any connect call runs.
                foreach (var connection in result.Connections.Where(conn => conn.AllowMoreConnectable).ToList())
                {
                    if (this.MakeActualConnectionInternal(connection, ConnectionParametersFactory.GetConnectionParameters(connection, connectable)) == null)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// For a control station, picks its first receptacle device that is not downstream; an
        /// owner that is itself a receptacle device is used as is. Any other owner gives null.
        /// </summary>
        private ReceptacleControlStationDevice GetOwnerReceptacleDevice(IConnectionOwner connectionOwner, IConnectable connectable)
        {
            ReceptacleControlStationDevice receptacle = null;
            // Create a connection between station/device connecter and fixture assignment SLW connector
            if (connectionOwner is ControlStation)
            {
                receptacle = (connectionOwner as ControlStation).ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().FirstOrDefault(rd => !rd.IsDownstreamReceptacle);
            }
            // Receptacle Device's Connector will intitate connection creation
            if (connectionOwner is ReceptacleControlStationDevice)
            {
                receptacle = connectionOwner as ReceptacleControlStationDevice;
            }
            return receptacle;
        }

        // Converting ConnectionParameters to connection
        public Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException MakeActualConnectionInternal(IConnection inputConn, IConnectionParameters connectionParameters)
        {
            // Returns the PreValidationException thrown by the connection instead of propagating
            // it, and null on success; other exception types still propagate. Callers therefore
            // treat null as connected.
            try
            {
                inputConn.Connect(connectionParameters);
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException pre)
            {
                return pre;
            }
            return null;
        }

        /// <summary>
        /// Returns false only when merging switch legs fails validation; when the owner has no
        /// receptacle device nothing changes and true is returned.
        /// </summary>
        private bool CreateReceptacleConnection(IConnectionOwner connectionOwner, IConnectable connectable)
        {
            //If connectionOwner is receptacle, an actual connection will not be created, hence connectable needs complete assignment physically and switchleg logically (inside loadcable conn)    
            var receptacle = GetOwnerReceptacleDevice(connectionOwner, connectable);
            bool isReceptacleControlStationDevice = true;
            if (receptacle != null)
            {
                try
                {
                    SwitchLeg receptacleSwitchLeg = receptacle.AssociatedSwitchLeg;
                    // The connectable is treated as a fixture assignment whose parent is its
                    // switch leg.
                    SwitchLeg connectableSwitchLeg = (connectable as FixtureAssignment).BelridorParent as SwitchLeg;
                    // The merge is skipped when both already share one switch leg, but the
                    // graphics are refreshed either way.
                    if (receptacleSwitchLeg != connectableSwitchLeg)
                    {
                        receptacleSwitchLeg.MergeLoad(connectableSwitchLeg);
                    }
                    // AssociatedSwitchLeg is read again after the merge, and every graphical
                    // object assigned to it is updated.
                    receptacle.AssociatedSwitchLeg.GetAssignedGraphicalObjects().ForEach(gdo =>gdo.UpdateGraphicalData(true));
                }
                catch (PreValidationException)
                {
                    // if any PreValidationException prevent swapping, suppress exception and return false
                    isReceptacleControlStationDevice = false;
                }
            }
            return isReceptacleControlStationDevice;
        }
        /// <summary>
        /// Gathers the visible TLink node of each device inside an enclosure or control station, or
        /// of a single device, and returns the first non-null one. Other object types, and devices
        /// without a visible node, give null.
        /// </summary>
        internal TLinkNode GetTLinkNodeOfDevice(ProjectDomainObjectBase? device)
        {
            List<TLinkNode?> tlinkNodes = [];
            if (device is Enclosure enclosure)
            {
                foreach (var enclDevice in enclosure.ObservableEnclosureDevices)
                {
                    tlinkNodes.Add(enclDevice.GetVisibleTLinkNodeForDevice()); //In multirow shadegroup link wont have tlinknode depth
                }
            }
            else if (device is ControlStation controlStation)
            {
                foreach (var csDevice in controlStation.ObservableControlStationDevices)
                {
                    tlinkNodes.Add(csDevice.GetVisibleTLinkNodeForDevice());
                }
            }
            else if (device is DomainDeviceBase domainDevice)
            {
                tlinkNodes.Add(domainDevice.GetVisibleTLinkNodeForDevice());
            }
            return tlinkNodes.Where(tlinkNode => tlinkNode != null).FirstOrDefault();
        }

        /// <summary>
        /// Only enclosures are handled; any other object yields an empty list. Each connection
        /// entry either unassigns shade enclosure devices from a power supply output or splits its
        /// link after the given device, and the new links are collected.
        /// </summary>
        internal IEnumerable<Link> SplitLinksFor(ProjectDomainObjectBase domainObj)
        {
            List<Link> dividedLinks = [];

            if (domainObj is Enclosure enclosure)
            {
                var connInformation = enclosure.GetConnectionInformationForSplittingConnections();
                Link link = null;
                foreach (var connection in connInformation)
                {
                    if (connection.Connection is PowerSupplyOutput)
                    {
                        if ((connection.Connection as PowerSupplyOutput).ObservableAssignedPowerDrawnDevices.Any(device => device.IsShadeEnclosureDevice()))
                        {
                            PowerSupplyOutput psoConnection = connection.Connection as PowerSupplyOutput;
                            // Devices are unassigned in descending link order; OrderByDescending
                            // sorts a copy taken when enumeration starts, so the loop works from
                            // that copy.
                            UnassignFromPowerSupplyOutput(psoConnection.ObservableAssignedPowerDrawnDevices.OrderByDescending(device => device.GetLinkOrder() ), psoConnection);
                            // An output that feeds shade enclosure devices is unassigned instead
                            // of split.
                            continue;
                        }
                    }
                    link = DomainObjectUtilities.GetLinkFromConnection(connection.Connection);
                    // Don't attempt to split the existing link if it's not actually required to split
                    if (link.CanSplitLink(connection.DeviceAfterWhichToSplitConnection, false, false, false))
                    {
                        // The new link produced by the split is collected for the caller.
                        dividedLinks.Add(link.SplitLink(connection.DeviceAfterWhichToSplitConnection, false, false, true));
                    }
                }
            }

            return dividedLinks;
        }

        /// <summary>
        /// Moves assignments from each processor-wired link of sourceDO onto a processor-wired link
        /// of DO, and does nothing unless both sides have such links.
        /// </summary>
        internal void ReConnectLinksFor(ProjectDomainObjectBase DO, ProjectDomainObjectBase sourceDO)
        {
            var sourceLinks = new ConnectionInfo(sourceDO).GetProcessorWiredLinkConnections().OfType<Link>();
            var destinationLinks = new ConnectionInfo(DO).GetProcessorWiredLinkConnections().OfType<Link>();
            if (sourceLinks.Any() && destinationLinks.Any())
            {
                var reconnectedLinks = new List<Link>();
                // Links that hold only processors carry no assignments to move and are skipped.
                foreach (var link in sourceLinks.Where(link => link.DevicesOnLink.Any(device => !device.IsProcessor)))
                {
                    // For  now we will loop over all links, we cannot decide link order will be same or not
                    foreach (var newReplacementLink in destinationLinks.Except(reconnectedLinks))
                    {
                        // If Assignments from new link & old link are not same please override CanReconnectAssignmentsFromLink in line to stop relinking
                        var domain = Project.Fetch().GetDomains()[0];
                        // we return from first relink level if any relink has been already sucessed
                        if (domain.CanReconnectAssignmentsFromLink(link, newReplacementLink))
                        {
                            // The first domain of the project decides whether a pair fits and
                            // performs the move.
                            domain.ReconnectAssignmentsFromLink(link, newReplacementLink);
                            // Marking the destination link as used keeps it from being paired with
                            // another source link, and break moves on to the next source link.
                            reconnectedLinks.Add(newReplacementLink);
                            break;
                        }
                    }
                }
            }
        }
        /// Handles unassigning of pso's for devices in shade spaces
        public void UnassignFromPowerSupplyOutput(IEnumerable<DomainDeviceBase> devices, PowerSupplyOutput psoConnection)
        {
            // Only the first link assigned to the output is used; when there is none, devices that
            // are not shade enclosure devices are left connected.
            Link linkConnection = psoConnection.GetLinksAssignedTo().FirstOrDefault();
            devices.ForEach(device =>
            {
                if (device != null)
                {
                    // Null entries are skipped, and a shade enclosure device is detached as a
                    // whole rather than through its link nodes.
                    if (device.IsShadeEnclosureDevice())
                    {
                        UnassignConnetable(device as IConnectable, psoConnection);
                    }
                    else
                    {
                        if(linkConnection != null)
                        ((device as IConnectableOwner).GetConnectables().OfType<LinkNode>()).ForEach(ln => UnassignConnetable(ln, linkConnection)); //Unassign connectables from link instead of the connection to remove pso device connection points
                    }
                }
            });
        }

        /// <summary>
        /// A shade enclosure device that is already on a link is disconnected from the first link
        /// it is assigned to, and the given connection is ignored; anything else is disconnected
        /// from the given connection.
        /// </summary>
        public void UnassignConnetable(IConnectable connectable, IConnection connection)
        {
            if (connectable is DomainDeviceBase device && device.IsShadeEnclosureDevice() && device.GetLinksAssignedTo().Any())
            {
                var shadeLink = device.GetLinksAssignedTo().First();
                shadeLink.Disconnect(connectable);
                return;
            }
            connection.Disconnect(connectable);
        }
    }
}
