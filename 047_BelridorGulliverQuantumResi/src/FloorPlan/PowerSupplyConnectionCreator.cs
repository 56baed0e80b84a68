/*
 * Works out which power supply outputs or wired links can join the two devices at the ends of a
 * drawn connection shape, then connects the devices on the chosen one. Connect puts the supplying
 * device first, asks GetConnection for the candidates, and stops in a user-input state when
 * several fit and none is selected. Otherwise it branches on the type of the shared ConnectionData
 * singleton's SelectedConnection: a placeholder creates a new link, an existing Link gets the
 * devices added, and anything else goes to a power supply output. While assigning, the static
 * TLink.LinkAssignmentType is set to UsePowerSupply and is always restored in a finally block.
 * Errors from pre-validation are collected into the returned ConnectionActionResult by error code
 * rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
///     The power supply connection creator.
/// </summary>
public class PowerSupplyConnectionCreator : IConnectionCreator
{
    /// <summary>
    ///     The connect.
    /// </summary>
    /// <param name="connectionShape">The connection shape.</param>
    /// <returns>The <see cref="ConnectionActionResult" />.</returns>
    public ConnectionActionResult Connect(ConnectionShape connectionShape)
    {
        // Start as None with an empty error dictionary and type list, so every early return
        // carries non-null collections the caller can read.
        var connectionActionResult = new ConnectionActionResult
        {
            Status = ConnectionStatus.None, Errormessage = new Dictionary<Enum, string>(), ConnectionTypes = new List<ConnectionType>()
        };
        // Only PreValidationException is caught here; any other exception, such as a failed cast
        // of a shape's parent item, reaches the caller.
        try
        {
            var sourceGraphicalDo = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
            var destinationGraphicalDo = (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem;
            // && binds tighter than ||, so the ends are swapped when the destination is a shade
            // power supply device, or the source is not one and the destination already has a
            // PowerSupplyOutput connection, or the source is a shade fixture with no connected
            // connectables. After the swap the source is the supplying side that GetConnection and
            // the assign methods expect.
            if (destinationGraphicalDo.IsShadePowerSupplyDevice() || !sourceGraphicalDo.IsShadePowerSupplyDevice()
                                                                        && destinationGraphicalDo.ConnectionInfo.ConnectedConnectionTypes.Any(
                                                                            connType => connType == OutputConnection.PowerSupplyOutput) || sourceGraphicalDo.IsShadeFixture()
                                                                        && !sourceGraphicalDo.ConnectionInfo.GetConnectedConnectables().Any())
            {
                // The old source is read again from the shape instead of from a temporary, which
                // gives the same object because the shape ends have not changed.
                sourceGraphicalDo = destinationGraphicalDo;
                destinationGraphicalDo = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
            }

            // Candidates come back de-duplicated and in the order GetConnection builds them, which
            // decides what FirstOrDefault picks below.
            var allConnections = GetConnection(sourceGraphicalDo, destinationGraphicalDo, connectionShape);
            // No candidate, including the case where GetConnection cleared its list because no
            // link type fits, is reported as DeviceOrConnectorNotSelected.
            if (!allConnections.Any())
            {
                connectionActionResult.Status = ConnectionStatus.Failed;
                connectionActionResult.Errormessage.Add(ConnectionErrorCode.DeviceOrConnectorNotSelected, BelridorEnum.GetValueString(ConnectionErrorCode.DeviceOrConnectorNotSelected));
                return connectionActionResult;
            }

            // The user has to choose only when there are several candidates and none of them is
            // selected; a selection that is among the candidates is used directly.
            if (allConnections.Count() > 1 && GetAvailableConnection(allConnections) == null)
            {
                // The options overlay is filled only when no connection shape waits for user
                // input, so an overlay that is already showing is not replaced; the owner may be
                // null when the source's domain object is not an IConnectionOwner.
                if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.InUserInput) == 0)
                {
                    var connectionOwner = sourceGraphicalDo.GetAssociatedDomainObject() as IConnectionOwner;
                    Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData =
                        new List<ConnectionOptionsOverlayData>
                        {
                            new ConnectionOptionsOverlayData(
                                new List<ConnectionType> { OutputConnection.PowerSupplyOutput }, connectionOwner, allConnections.ToList())
                        };
                }

                // InUserInput skips the whole assignment block below, so nothing is connected
                // until a later call arrives with a selection.
                connectionActionResult.Status = ConnectionStatus.InUserInput;
            }

            // The branch follows the runtime type of SelectedConnection, not of the candidates, so
            // a selection made in the overlay decides which assign method runs.
            if (connectionActionResult.Status != ConnectionStatus.InUserInput)
            {
                if (Singleton<ConnectionData>.Instance.SelectedConnection is LinkConnectionPlaceHolder)
                {
                    connectionActionResult = CreateNewLinkAndAssign(connectionShape);
                }
                else if (Singleton<ConnectionData>.Instance.SelectedConnection is Link)
                {
                    connectionActionResult = AssignDevicesOnExistingLink(connectionShape, sourceGraphicalDo, destinationGraphicalDo);
                }
                else
                {
                    // Reached when the selection is a PowerSupplyOutput, some other connection, or
                    // null; the as cast makes the last two null.
                    var powerSupplyOutput = Singleton<ConnectionData>.Instance.SelectedConnection as PowerSupplyOutput;
                    // Shade fixtures are wired on ShadePowerSupplyOutput connectables and every
                    // other device on PowerSupplyOutput connectables; this type filters the
                    // destination connectables later.
                    var powerSupplyConnectionType = destinationGraphicalDo.IsShadeFixture() ? OutputConnection.ShadePowerSupplyOutput : OutputConnection.PowerSupplyOutput;
                    if (powerSupplyOutput == null)
                    {
                        // With a single candidate and no selection this takes that candidate; when
                        // the first candidate is a Link the cast yields null and the assign method
                        // returns None with no errors.
                        powerSupplyOutput = allConnections.FirstOrDefault() as PowerSupplyOutput;
                    }

                    // we can assigned supplies on a source device to a destination device
                    connectionActionResult = AssignDevicesOnPowerSupplyOutput(
                        connectionShape, powerSupplyOutput, sourceGraphicalDo, destinationGraphicalDo, powerSupplyConnectionType);
                }

                // After a made connection, the rubber band continues from the shape's owning
                // connection so the user can keep drawing from the last device.
                if (connectionActionResult.Status.IsConnectionMade())
                {
                    AssignShapeForRubberBandContinuation(sourceGraphicalDo, destinationGraphicalDo, connectionShape.GetOwnerConnection());
                }
            }
        }
        catch (PreValidationException ex)
        {
            // A pre-validation failure thrown outside the assign methods, which catch their own,
            // is reported under its business rule code.
            connectionActionResult.Status = ConnectionStatus.Failed;
            connectionActionResult.Errormessage.Add(ex.BusinessRulesErrorCodeEnum, ex.Message);
        }

        return connectionActionResult;
    }

    /// <summary>
    ///     The GetAvailableConnectionPowerSupplyConnection.
    /// </summary>
    /// <param name="psoConnections">The power supply output connections.</param>
    /// <param name="powerSupplyOutput">The power supply output.</param>
    /// <param name="destinationGraphicalDO">The destination graphical DO.</param>
    /// <returns>The <see cref="PowerSupplyOutput" />.</returns>
    private PowerSupplyOutput GetAvailableConnectionPowerSupplyConnection(
        IEnumerable<PowerSupplyOutput> psoConnections, PowerSupplyOutput powerSupplyOutput, IGraphicalDomainObject destinationGraphicalDO)
    {
        // With one candidate or none there is nothing to rotate through, so the given output is
        // returned unchanged.
        if (psoConnections.Count() > 1)
        {
            // Only the first destination connectable that can connect is checked, and its device
            // is the one whose power need is tested.
            var destinationDevice = destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().FirstOrDefault() as DomainDeviceBase;
            if (destinationDevice != null)
            {
                var supplies = psoConnections.ToList();
                // If the given output is not in the list, the search is skipped and it is returned
                // as is.
                var index = supplies.IndexOf(powerSupplyOutput);
                if (index != -1)
                {
                    // The loop wraps with the modulo, starting at the given output; for three
                    // supplies and a start index of 1, i runs from 1 to 4 and checks indices 1, 2,
                    // 0 and 1.
                    for (var i = index; i <= index + supplies.Count; i++)
                    {
                        var supply = supplies[i % supplies.Count];
                        if (supply.IsRemainingPowerAvailableForDevice(destinationDevice))
                        {
                            return supply;
                        }
                    }
                }
            }
        }

        // When no supply has enough remaining power, the given output is kept rather than
        // returning null.
        return powerSupplyOutput;
    }

    /// <summary>
    ///     Determines whether the given graphical domain object is on link.
    /// </summary>
    /// <param name="graphicalDomainObject">The graphical domain object.</param>
    /// <returns>The <see cref="bool" />.</returns>
    private bool IsGraphicalDomainObjectOnLink(IGraphicalDomainObject graphicalDomainObject)
    {
        // A device counts as on a link when any of its connected connection types is a wired link
        // supported on the canvas; the assign methods use this to pick which end already belongs
        // to a link.
        return graphicalDomainObject.ConnectionInfo.ConnectedConnectionTypes.Any(connType => connType.IsSupportedWiredLinkConnectionOnCanvas());
    }

    /// <summary>
    ///     Get connection.
    /// </summary>
    /// <param name="sourceGraphicalDo">The source graphical DO.</param>
    /// <param name="destinationGraphicalDo">The destination graphical DO.</param>
    /// <param name="connectionShape">The connection shape.</param>
    /// <returns>The <see cref="IConnection" />.</returns>
    private IEnumerable<IConnection> GetConnection(IGraphicalDomainObject sourceGraphicalDo, IGraphicalDomainObject destinationGraphicalDo, ConnectionShape connectionShape)
    {
        // Candidates are added in a set order: shade supply outputs first, then links, so callers
        // that take the first element favour supply outputs.
        var allConnections = new List<IConnection>();
        // A shade switch leg as destination is resolved only through the source enclosure or the
        // source's existing supply, never through link options.
        var switchLegToConnectDevice = destinationGraphicalDo as GraphicalShadeSwitchLeg;
        if (switchLegToConnectDevice != null)
        {
            // The source may not be an enclosure, in which case only the direct-supply lookup
            // further down can find a candidate.
            var enclosureContainer = sourceGraphicalDo.GetAssociatedDomainObject() as Enclosure;

            // Center-group shades offer every shade power supply output of the enclosure, but only
            // when it holds a cellular shade power supply.
            if (switchLegToConnectDevice.AssociatedShadeFixture.ShadeGroupType == ShadeGroupType.Group_Center
                && enclosureContainer != null
                && enclosureContainer.ObservableEnclosureDevices.Any(
                    ed => ed.IsCellularShadePowerSupply && ed.IsPowerSupplyDevice()))
            {
                allConnections.AddRange(
                    enclosureContainer.GetConnections(OutputConnection.ShadePowerSupplyOutput).Connections);
            }
            else if (switchLegToConnectDevice.AssociatedShadeFixture.ShadeCommunicationType == ShadeCommunicationType.Wired)
            {
                // Wired shades use the enclosure's shade outputs when it has a non-cellular power
                // supply; other wireless shades get no candidate, and Connect then reports
                // failure.
                if (enclosureContainer != null)
                {
                    // A non-cellular power supply in the enclosure is enough to offer all its
                    // shade outputs.
                    if (enclosureContainer.ObservableEnclosureDevices.Any(ed => !ed.IsCellularShadePowerSupply && ed.IsPowerSupplyDevice()))
                    {
                        allConnections.AddRange(
                            enclosureContainer.GetConnections(OutputConnection.ShadePowerSupplyOutput).Connections);
                        // This return skips the direct-supply lookup, so only the enclosure
                        // outputs are offered.
                        return allConnections.Distinct();
                    }
                }

                // there should be only one connection on this device.
                var connection = sourceGraphicalDo.ConnectionInfo.GetConnectedConnectables()
                    .SelectMany(conn => conn.ConnectedTo()).FirstOrDefault(c => c is PowerSupplyOutput);
                // Without an enclosure supply, the single supply output the source is already
                // connected to becomes the only candidate, if there is one.
                if (connection != null)
                {
                    allConnections.Add(connection);
                }
            }
        }
        else
        {
            // Shade power supply outputs owned by the source are offered first; if there are none,
            // the source is treated as a device fed from elsewhere.
            allConnections.AddRange(sourceGraphicalDo.ConnectionInfo.GetAllShadePowerSupplyOutputs());
            // With no own shade outputs, each device already connected to the source contributes
            // one candidate: its shade supply output or, failing that, its link.
            if (!allConnections.Any())
            {
                // Group all connected connections with their device. 
                var connectablesGroup = sourceGraphicalDo.ConnectionInfo.GetConnectedConnectables().GroupBy(
                    connectable => connectable.GetDeviceFromConnectable());
                // Outputs and links are gathered apart so they can be ordered separately before
                // being joined.
                List<PowerSupplyOutput> powerSupplyOutputConnections = new List<PowerSupplyOutput>();
                List<Link> links = new List<Link>();
                // Getting connection of each device
                foreach (var deviceConnectables in connectablesGroup)
                {
                    // Only the first PowerSupplyOutput reached by the device's connectables is
                    // considered per device.
                    var connection = deviceConnectables.SelectMany(conn => conn.ConnectedTo())
                        .FirstOrDefault(connection => connection is PowerSupplyOutput) as PowerSupplyOutput;
                    // A non-shade supply output does not count, and the device falls through to
                    // the link lookup.
                    if (connection != null && connection.IsShadePowerSupplyOutput)
                    {
                        powerSupplyOutputConnections.Add(connection);
                    }
                    else
                    {
                        // A device with neither a shade supply output nor a Link contributes
                        // nothing.
                        var link = deviceConnectables.SelectMany(conn => conn.ConnectedTo())
                            .FirstOrDefault(connection => connection is Link) as Link;
                        if (link != null)
                        {
                            links.Add(link);
                        }
                    }
                }

                // Outputs are offered in output-number order, for example output 1 before output
                // 3.
                allConnections.AddRange(powerSupplyOutputConnections.OrderBy(pso => pso.OutputNumber));
                // Owned links follow in order of their owner link node number; ownerless links
                // cannot be ordered this way and are appended last.
                allConnections.AddRange(
                    links.Where(link => !link.LinkInfo.LinkType.IsOwnerLess()).OrderBy(l => l.GetOwnerLinkNode().LinkNodeInfo.LinkNodeInfoNumber));
                allConnections.AddRange(links.Where(link => link.LinkInfo.LinkType.IsOwnerLess()));
            }
            else
            {
                // When the source has its own shade outputs, a link option is added beside them:
                // processor wired links first, then links the source or destination already sits
                // on, then a placeholder for a new link.
                var graphicsLinkConnectionToConnectDevice = sourceGraphicalDo.ConnectionInfo.GetProcessorWiredLinkConnections();
                if (graphicsLinkConnectionToConnectDevice.Any())
                {
                    allConnections.AddRange(graphicsLinkConnectionToConnectDevice);
                }
                else if (IsGraphicalDomainObjectOnLink(sourceGraphicalDo))
                {
                    // Only the first item each connectable is connected to is checked, and OfType
                    // keeps just the Links among them.
                    var links =
                        sourceGraphicalDo.ConnectionInfo.GetConnectedConnectables().Select(connectable => connectable.ConnectedTo().FirstOrDefault()).OfType<Link>();
                    allConnections.AddRange(links);
                }
                else if (IsGraphicalDomainObjectOnLink(destinationGraphicalDo))
                {
                    // Same lookup as above, on the destination, used when only the destination is
                    // already on a link.
                    var links =
                        destinationGraphicalDo.ConnectionInfo.GetConnectedConnectables().Select(connectable => connectable.ConnectedTo().FirstOrDefault()).OfType<Link>();
                    allConnections.AddRange(links);
                }
                else
                {
                    // if no connection options overlay data is there and connection is not in progress
                    // we need to display connection options on canvas
                    LinkConnectionPlaceHolder linkConnectionForOption = null;
                    // While a connection is in progress or a choice is selected, the placeholder
                    // already shown in the overlay is reused, so the selected placeholder stays in
                    // the candidate list that Connect checks.
                    if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.InUserInput) != 0
                     || Singleton<ConnectionData>.Instance.SelectedConnection != null)
                    {
                        linkConnectionForOption =
                            Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData.SelectMany(connData => connData.Connections)
                                .OfType<LinkConnectionPlaceHolder>()
                                .FirstOrDefault();
                    }

                    var status = true;
                    // With no placeholder to reuse, a new one is built whose type comes from what
                    // the destination can connect to.
                    if (linkConnectionForOption == null)
                    {
                        // The placeholder is built from the shape's original ends, not from the
                        // possibly swapped source and destination.
                        var connectionType = GetConnectionType(destinationGraphicalDo);
                        if (connectionType != null)
                        {
                            linkConnectionForOption =
                                new LinkConnectionPlaceHolder(
                                    connectionType, (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem,
                                    (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem);
                        }
                        else
                        {
                            // No known link type means no link can be created.
                            status = false;
                        }
                    }

                    if (status)
                    {
                        allConnections.Add(linkConnectionForOption);
                    }
                    else
                    {
                        // Clearing drops the shade outputs found earlier too, so Connect reports
                        // that no device or connector was selected.
                        allConnections.Clear();
                    }
                }
            }
        }

        // Distinct removes duplicates, such as one link reached through several connectables,
        // using the connections' own equality and keeping first-seen order.
        return allConnections.Distinct();
    }

    /// <summary>
    ///     The get connection type.
    /// </summary>
    /// <param name="connectableGraphicalDO">The connectable graphical DO.</param>
    /// <returns>The <see cref="ConnectionType" />.</returns>
    private ConnectionType GetConnectionType(IGraphicalDomainObject connectableGraphicalDO)
    {
        // Null is returned for a null object or one whose connectable types include neither link
        // kind, and GetConnection treats that as no link option.
        ConnectionType connectionType = null;

        if (connectableGraphicalDO != null)
        {
            // StandAloneQS is checked first, so a device that supports both link kinds gets a
            // standalone link placeholder.
            if (connectableGraphicalDO.ConnectionInfo.ConnectableConnectionTypes.Any(type => type.IsStandAloneQS()))
            {
                connectionType = LinkConnection.StandAloneQS;
            }
            else if (connectableGraphicalDO.ConnectionInfo.ConnectableConnectionTypes.Any(type => type.IsPrimeLink()))
            {
                connectionType = LinkConnection.PRGQS;
            }
        }

        return connectionType;
    }

    /// <summary>
    ///     Gets the available connection for assignment.
    /// </summary>
    /// <param name="allConnections">The all connections.</param>
    /// <returns>An IConnection.</returns>
    private IConnection GetAvailableConnection(IEnumerable<IConnection> allConnections)
    {
        // Returns the selection only when it is one of the candidates, so a selection left over
        // from another drawing does not count as a choice here.
        if (allConnections.Contains(Singleton<ConnectionData>.Instance.SelectedConnection))
        {
            return Singleton<ConnectionData>.Instance.SelectedConnection;
        }

        return null;
    }

    /// <summary>
    ///     The AssignShapeForRubberBandContinuation.
    /// </summary>
    /// <param name="sourceGraphicalDO">The source graphical DO.</param>
    /// <param name="destinationGraphicalDO">The destination graphical DO.</param>
    /// <param name="connection">The connection.</param>
    private void AssignShapeForRubberBandContinuation(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO, IConnection connection)
    {
        // A null owner connection leaves the continuation shape unchanged.
        if (connection != null)
        {
            // Connectables from both ends are kept only if the first item they are connected to is
            // this connection.
            var connectables =
                sourceGraphicalDO.ConnectionInfo.GetConnectedConnectables()
                    .Where(conn => connection.Equals(conn.ConnectedTo().First()))
                    .ToList();

            var connectablesToConnect =
                destinationGraphicalDO.ConnectionInfo.GetConnectedConnectables()
                    .Where(conn => connection.Equals(conn.ConnectedTo().First()))
                    .ToList();

            connectables.AddRange(connectablesToConnect);
            TLinkNode tLinkNodeOfDevice = null;
            TLinkNode lastLinkNode = null;

            // For a shade fixture destination the rubber band continues from the fixture's own
            // first matching connectable.
            var deviceConnectable = destinationGraphicalDO.IsShadeFixture() ? connectablesToConnect.FirstOrDefault() : null;

            // while making shade connection device successive readLine should be of connector of the shade device to be assigned.
            // similarly enclosure successive readline will be the connectable of last device on link
            if (deviceConnectable == null)
            {
                // Otherwise the continuation point is the connectable whose device sits on the
                // last non-shade node of its TLink, that is, the end of the link.
                foreach (var connectable in connectables)
                {
                    DomainDeviceBase tDevice = connectable.GetDeviceFromConnectable();
                    tLinkNodeOfDevice = TLinkNode.GetTLinkNodeOfDevice(tDevice, null);
                    if (tDevice != null && tLinkNodeOfDevice != null)
                    {
                        // The node's parent is cast to TLink, so every node returned by
                        // GetTLinkNodeOfDevice here is expected to sit under a TLink.
                        lastLinkNode = ((TLink)tLinkNodeOfDevice.BelridorParent).ChildTLinkNodesWithoutShades.LastOrDefault();
                        if (tLinkNodeOfDevice == lastLinkNode)
                        {
                            deviceConnectable = connectable;
                            break;
                        }
                    }
                }
            }

            // When no connectable qualifies, the singleton keeps its previous continuation shape.
            if (deviceConnectable != null)
            {
                Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = deviceConnectable;
            }
        }
    }

    /// <summary>
    /// Gives the order at which the next device joins the connection: 0 when the owner already has
    /// a device first on it, otherwise one past the highest order, and null when the owner is
    /// neither a ControlStation nor an Enclosure or has no device on it.
    /// </summary>
    private int? GetLinkOrderFromConnectionOwner(ProjectDomainObjectBase domainObject, IConnection connection)
    {
        int? linkOrder = null;
        var deviceOrders = new List<int>();
        // Only control stations and enclosures report child sort orders; any other owner leaves
        // the list empty.
        if (domainObject is ControlStation)
        {
            deviceOrders.AddRange(((ControlStation)domainObject).GetSortOrderOfChildDeviceOnLink(connection));
        }
        else if (domainObject is Enclosure)
        {
            deviceOrders.AddRange(((Enclosure)domainObject).GetSortOrderOfChildDeviceOnLink(connection));
        }

        // A device at order 0 keeps new devices at the front: for orders {0, 3} the result is 0.
        if (IsContainFirstDeviceOnLink(deviceOrders))
        {
            linkOrder = 0;
        }
        else
        {
            if (deviceOrders.Count() > 0)
            {
                // For orders {2, 5} the maximum is 5, and the return below makes it 6.
                linkOrder = deviceOrders.Max();
            }
        }

        // Null and 0 are returned unchanged and any other value is moved one past the last device.
        return linkOrder == null ? linkOrder : (linkOrder == 0 ? linkOrder : linkOrder + 1);
    }

    private bool IsContainFirstDeviceOnLink(IEnumerable<int> sortOrders)
    {
        // Sort order 0 marks the first device on the link.
        return sortOrders.Contains(0);
    }

    /// <summary>
    /// Realises the selected placeholder as a real link and adds the resulting connection to the
    /// shape; the result carries status and errors but no connection type list.
    /// </summary>
    private ConnectionActionResult CreateNewLinkAndAssign(ConnectionShape connectionShape)
    {
        var status = ConnectionStatus.None;
        IDictionary<Enum, string> errorMessages = new Dictionary<Enum, string>();
        // TLink.LinkAssignmentType is static and shared, so its value is saved here and put back
        // in the finally block.
        var origionalLinkAssignmentType = TLink.LinkAssignmentType;
        try
        {
            // UsePowerSupply is in force only while the link is connected.
            TLink.LinkAssignmentType = LinkAssignmentType.UsePowerSupply;
            var connectionType = Singleton<ConnectionData>.Instance.SelectedConnection.ConnectionTypes.FirstOrDefault();
            // The cast relies on Connect calling this method only when the selection is a
            // LinkConnectionPlaceHolder.
            var linkConnection = (LinkConnectionPlaceHolder)Singleton<ConnectionData>.Instance.SelectedConnection;
            try
            {
                // No connectable or link order is passed, so the placeholder's own source and
                // destination decide what is connected.
                linkConnection.Connect(ConnectionParametersFactory.GetConnectionParameters(linkConnection, null, null, true));
                status = ConnectionStatus.Successful;
                // Only after a successful Connect does the placeholder's Connection exist to be
                // added to the shape.
                connectionShape.AddConnection(linkConnection.Connection);
            }
            catch (PreValidationException ex)
            {
                status = ConnectionStatus.Failed;
                errorMessages.Add(ex.BusinessRulesErrorCodeEnum, ex.Message);
            }
        }
        finally
        {
            // Restored even when Connect throws, so later link assignments elsewhere are not left
            // in power-supply mode.
            TLink.LinkAssignmentType = origionalLinkAssignmentType;
        }

        return new ConnectionActionResult { Status = status, Errormessage = errorMessages };
    }

    /// <summary>
    /// Adds the link nodes of the device that is not on the selected link to that link, placing
    /// them after the devices its owner already has on it.
    /// </summary>
    private ConnectionActionResult AssignDevicesOnExistingLink(
        ConnectionShape connectionShape, IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
    {
        var status = ConnectionStatus.None;
        IDictionary<Enum, string> errorMessages = new Dictionary<Enum, string>();
        IEnumerable<IConnectable> sourceConnectables = new List<IConnectable>();

        var connectionTypes = new List<ConnectionType>();

        ProjectDomainObjectBase destinationDomainObject = null;
        // Whichever end is already on a link is the owner whose device orders decide placement;
        // the other end supplies the link nodes to add.
        if (IsGraphicalDomainObjectOnLink(sourceGraphicalDO))
        {
            sourceConnectables = destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().OfType<LinkNode>();
            destinationDomainObject = sourceGraphicalDO.GetAssociatedDomainObject();
        }
        else if (IsGraphicalDomainObjectOnLink(destinationGraphicalDO))
        {
            // If both ends are on a link, the source check above wins and this branch is not
            // reached.
            sourceConnectables = sourceGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().OfType<LinkNode>();
            destinationDomainObject = destinationGraphicalDO.GetAssociatedDomainObject();
        }

        // With neither end on a link, or no link nodes able to connect, the result is Failed with
        // ConnectionNotAvailable.
        if (sourceConnectables.Any())
        {
            var link = (Link)Singleton<ConnectionData>.Instance.SelectedConnection;
            // The link order is computed once and then advanced per added node, so several nodes
            // land in consecutive slots.
            int? linkOrder = GetLinkOrderFromConnectionOwner(destinationDomainObject, link);
            var origionalLinkAssignmentType = TLink.LinkAssignmentType;
            try
            {
                TLink.LinkAssignmentType = LinkAssignmentType.UsePowerSupply;
                foreach (var connectable in sourceConnectables)
                {
                    try
                    {
                        link.Connect(ConnectionParametersFactory.GetConnectionParameters(link, connectable, linkOrder, true));
                        // Status flags are combined, so a mixed run can report both Successful and
                        // Failed.
                        status |= ConnectionStatus.Successful;
                        // Only a successful connect moves the order on; for a start of 4, two
                        // successes use 4 and 5.
                        linkOrder = linkOrder == null ? linkOrder : linkOrder + 1;
                    }

                    catch (PreValidationException ex)
                    {
                        status |= ConnectionStatus.Failed;
                        // The indexer overwrites, so only the last message per error code is kept,
                        // and repeated failures do not throw.
                        errorMessages[ex.BusinessRulesErrorCodeEnum] = ex.Message;
                    }

                    // Connection types are gathered from every attempted node, including ones that
                    // failed.
                    foreach (var connectionType in connectable.ConnectionTypes)
                    {
                        connectionTypes.Add(connectionType);
                    }
                }

                // The link is added to the shape once, however many nodes joined it.
                if (status.IsConnectionMade())
                {
                    connectionShape.AddConnection(link);
                }
            }
            finally
            {
                TLink.LinkAssignmentType = origionalLinkAssignmentType;
            }
        }
        else
        {
            status = ConnectionStatus.Failed;
            errorMessages.Add(ConnectionErrorCode.ConnectionNotAvailable, BelridorEnum.GetValueString(ConnectionErrorCode.ConnectionNotAvailable));
        }

        // The result always carries a connection type list, which is empty when no node was
        // attempted.
        return new ConnectionActionResult { Status = status, ConnectionTypes = connectionTypes, Errormessage = errorMessages };
    }

    /// <summary>
    ///     Assign devices on conection.
    /// </summary>
    /// <param name="connectionShape">The connection shape.</param>
    /// <param name="sourceGraphicalDo">The source do.</param>
    /// <param name="destinationGraphicalDO">The destination do.</param>
    /// <returns>The Status code defining connection status.</returns>
    private ConnectionActionResult AssignDevicesOnPowerSupplyOutput(
        ConnectionShape connectionShape, PowerSupplyOutput powerSupplyOutput, IGraphicalDomainObject sourceGraphicalDo, IGraphicalDomainObject destinationGraphicalDO,
        ConnectionType powerSupplyConnectionType)
    {
        // A null output returns None with no errors, which Connect passes back unchanged.
        var status = ConnectionStatus.None;
        IDictionary<Enum, string> errorMessages = new Dictionary<Enum, string>();
        var connectionTypes = new List<ConnectionType>();
        if (powerSupplyOutput != null)
        {
            // Only destination connectables of the requested supply type are wired; with none, the
            // result is Failed with ConnectionNotAvailable.
            var connectables =
                (destinationGraphicalDO.GetAssociatedDomainObject() as IConnectableOwner).GetConnectables().Where(
                    conn => conn.ConnectionTypes.Any(connType => connType == powerSupplyConnectionType));
            // Set only when a non-shade output was connected on the link path, and it triggers the
            // T-tap redraw at the end.
            var canMakeConnection = false;
            if (connectables.Any())
            {
                var origionalLinkAssignmentType = TLink.LinkAssignmentType;
                try
                {
                    TLink.LinkAssignmentType = LinkAssignmentType.UsePowerSupply;
                    // When neither end is on a link, a new link is created first from the
                    // overlay's placeholder; otherwise the devices are added at a computed link
                    // order.
                    if (!IsGraphicalDomainObjectOnLink(sourceGraphicalDo) && !IsGraphicalDomainObjectOnLink(destinationGraphicalDO))
                    {
                        // The source's connectable devices, with duplicates removed, become the
                        // devices of the new link.
                        var connectables1 = sourceGraphicalDo.ConnectionInfo.GetConnectablesThatCanConnect()
                            .Select(
                                conn => conn.GetDeviceFromConnectable()).Distinct();
                        LinkConnectionPlaceHolder linkConnection = null;
                        Link newlyCreatedONeSwitchLink = null;
                        // Without overlay data no link is created, and unless the destination is a
                        // shade fixture nothing is connected and the status stays None.
                        if (Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData != null)
                        {
                            linkConnection =
                                Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData.SelectMany(
                                    connData => connData.Connections).OfType<LinkConnectionPlaceHolder>().FirstOrDefault();
                            if (linkConnection != null)
                            {
                                newlyCreatedONeSwitchLink = null;
                                // The placeholder's first connection type picks a prime link or a
                                // standalone link, created on the project's first domain.
                                if (linkConnection.ConnectionTypes.First().IsPrimeLink())
                                {
                                    newlyCreatedONeSwitchLink = Project.Fetch().GetDomains().First().AddNewMyRoomPrimeLinkAndAssignDevices(connectables1, false);
                                }
                                else
                                {
                                    newlyCreatedONeSwitchLink = Project.Fetch().GetDomains().First().AddNewStandaloneLinkAndAssignDevices(connectables1, false);
                                }

                                // The new link is drawn before the supply output is connected, and
                                // every output of the supply's device is redrawn after it.
                                FloorPlanRenderer.Instance.CreateLinkConnections(newlyCreatedONeSwitchLink);

                                // this creates ttaps for all supplies below which needs to be disconnected for which we need last shape which is on disconnecting
                                ((DomainDeviceBase)powerSupplyOutput.BelridorParent).ObservablePowerSupplyOutputs.ForEach(
                                    pso => { FloorPlanRenderer.Instance.CreateLinkConnections(pso); });
                            }
                        }

                        /*Connection gray line between device and any supply or between device and source supply to destination supply*/
                        if (linkConnection != null || destinationGraphicalDO.IsShadeFixture())
                        {
                            // Order 0 puts the destination connectables first on the output.
                            ConnectOnPowerSupplyOutput(powerSupplyOutput, connectables, 0, ref status, ref errorMessages);
                            if (status.IsConnectionMade())
                            {
                                connectionShape.AddConnection(powerSupplyOutput);
                            }
                        }
                    }
                    else
                    {
                        // Here the source's domain object is the owner whose device orders on this
                        // output decide where the destination joins.
                        var destinationDomainObject = sourceGraphicalDo.GetAssociatedDomainObject();
                        // Null here means the owner has no device on this output, so the order is
                        // worked out by the fallbacks below.
                        int? linkOrder = GetLinkOrderFromConnectionOwner(destinationDomainObject, powerSupplyOutput);
                        {
                            if (!linkOrder.HasValue)
                            {
                                // A processor enclosure always starts at order 1.
                                if (destinationDomainObject is Enclosure && ((Enclosure)destinationDomainObject).IsProcessor)
                                {
                                    // Fixed order 1 for processors, whatever devices are on the
                                    // output.
                                    linkOrder = 1;
                                }
                                else
                                {
                                    // calculate link order
                                    var device = (DomainDeviceBase)powerSupplyOutput.BelridorParent;

                                    // If don't know which link order is of connection and we are trying to connect to the selected output
                                    // We have to calculate it by other means
                                    if (destinationDomainObject == device.BelridorParent)
                                    {
                                        // The fallbacks below apply only when the source owner is
                                        // the enclosure or station that holds the supplying
                                        // device.
                                        PowerSupplyTLink powerSupplyTLink = powerSupplyOutput.GetPowerSupplyTLink();
                                        if (powerSupplyTLink != null)
                                        {
                                            // If powerSupply has a powerSupplyTLink assigned to it
                                            if (powerSupplyTLink.ObservableChildTLinkNodes.Count > 0)
                                            {
                                                // We are connecting device on connector of powerSupply
                                                // Try to match the linkorder of the first device in link 
                                                // if powerSupply has a powerSupplyTLink but with no device connect on it
                                                // then linkOrder will be null here
                                                var tLinkNode = powerSupplyTLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.ControlDevice);
                                                // Without a control-device node the order stays
                                                // null, and the connect uses no explicit order.
                                                if (tLinkNode != null)
                                                {
                                                    linkOrder = tLinkNode.Device.GetLinkOrder();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // this part is for connecting shade supply as we define shade supply as an power supply.
                                            // and it is not present on link when it is present to connect
                                            if (destinationGraphicalDO.IsShadeFixture())
                                            {
                                                // First() requires the output to be assigned to at
                                                // least one link, whose owner orders then give the
                                                // position.
                                                linkOrder = GetLinkOrderFromConnectionOwner(destinationDomainObject, powerSupplyOutput.GetLinksAssignedTo().First());
                                                // Order 0 is moved to 1, so the shade supply is
                                                // never placed in the first slot.
                                                linkOrder = linkOrder == 0 ? linkOrder + 1 : linkOrder;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Only connectables that can be connected on the canvas are attempted on
                        // this path.
                        ConnectOnPowerSupplyOutput(powerSupplyOutput, connectables.Where(conn => conn.CanConnectOnCanvas), linkOrder, ref status, ref errorMessages);
                        if (status.IsConnectionMade())
                        {
                            connectionShape.AddConnection(powerSupplyOutput);
                            // Shade supply outputs skip the T-tap redraw; other outputs redraw
                            // their link shapes below.
                            canMakeConnection = powerSupplyConnectionType != OutputConnection.ShadePowerSupplyOutput;
                        }
                    }
                }
                finally
                {
                    TLink.LinkAssignmentType = origionalLinkAssignmentType;
                }
            }
            else
            {
                // The destination has no connectable of the requested supply type.
                status = ConnectionStatus.Failed;

                errorMessages.Add(
                    ConnectionErrorCode.ConnectionNotAvailable, BelridorEnum.GetValueString(ConnectionErrorCode.ConnectionNotAvailable));
            }

            if (canMakeConnection)
            {
                var device = (DomainDeviceBase)powerSupplyOutput.BelridorParent;
                // The mappings are keyed by connection and list the floor plans that show it, for
                // the supplying device's link to its communications master device.
                var allDoorMappings = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(device.LinkToCommunicationsMasterDevice, device);
                // With no mapping the status is replaced by Failed even though the connection was
                // made.
                if (!allDoorMappings.Any())
                {
                    status = ConnectionStatus.Failed;
                    errorMessages.Add(ConnectionErrorCode.DeviceOrConnectorNotSelected, BelridorEnum.GetValueString(ConnectionErrorCode.DeviceOrConnectorNotSelected));
                }
                else
                {
                    foreach (var item in allDoorMappings)
                    {
                        // Floor plans with no drawing canvas are dropped by OfType before the
                        // shapes are reloaded or created.
                        var drawingCanvases = item.Value.Select(floorPlan => FloorPlanRenderer.Instance.GetDrawingCanvasFor(floorPlan)).OfType<DrawingCanvas>().ToList();
                        FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(item.Key, drawingCanvases);
                    }
                }
            }
        }

        // The connection type list is always empty on this path.
        return new ConnectionActionResult { Status = status, Errormessage = errorMessages, ConnectionTypes = connectionTypes };
    }

    /// <summary>
    /// Connects each destination connectable to the output in turn, combining the status flags and
    /// recording errors through the ref arguments instead of throwing.
    /// </summary>
    private void ConnectOnPowerSupplyOutput(
        PowerSupplyOutput powerSupplyOutput, IEnumerable<IConnectable> destinationConnectables, int? linkOrder, ref ConnectionStatus connectionStatus,
        ref IDictionary<Enum, string> errorMessages)
    {
        foreach (var connectable in destinationConnectables)
        {
            try
            {
                // Each connectable is tried on its own, so one failure does not stop the others.
                powerSupplyOutput.Connect(ConnectionParametersFactory.GetConnectionParameters(powerSupplyOutput, connectable, linkOrder, true));
                connectionStatus = connectionStatus | ConnectionStatus.Successful;
                // Failures do not advance the order: starting at 3 with A succeeding, B failing
                // and C succeeding, A gets 3 while B and C are both tried at 4.
                linkOrder = linkOrder == null ? linkOrder : linkOrder + 1;
            }
            catch (PreValidationException ex)
            {
                connectionStatus = connectionStatus | ConnectionStatus.Failed;
                // Later messages with the same error code replace earlier ones.
                errorMessages[ex.BusinessRulesErrorCodeEnum] = ex.Message;
            }
        }
    }
}
