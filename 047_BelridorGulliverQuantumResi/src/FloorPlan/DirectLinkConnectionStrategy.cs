/*
 * Connects links between devices on a floor plan and chooses the link order number each new
 * connection is programmed with. MakeActualConnection gathers the devices at both ends through
 * GetAllDevicesFromConnnectableAndConnectionOwner and passes them to
 * GetLinkOrderFromConnectionOwner to derive the order. It then connects with that order while
 * TLink.LinkAssignmentType is held at Standard. GetUpdatedConnectionResult narrows the candidate
 * connections before the base strategy evaluates them, so that a drop onto an owner with several
 * links can join an existing link that accepts more devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class DirectLinkConnectionStrategy : DirectConnectionStrategyBase
    {
        /// <summary>
        /// Works only on Link connections. Any other connection, or a link whose order can't be
        /// found from a non-processor owner, yields null, so the caller sees that no connection was
        /// made.
        /// </summary>
        protected override IConnection MakeActualConnection(IConnection connection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            IConnection madeConnection = null;

            if (connection != null && connection is Link)
            {
                // The shared static assignment type is saved here and restored in the finally
                // block, so it returns to its previous value even on the early null return or if
                // Connect throws.
                var linkTypeBeforeConnect = TLink.LinkAssignmentType;

                try
                {
                    int? linkOrder = null;

                    var devices = GetAllDevicesFromConnnectableAndConnectionOwner(connection, connectionOwner, connectableOwner).ToList();

                    var link = connection as Link;

                    if (devices.Count != 0)
                    {
                        // With no devices on either end the order stays null, and the processor
                        // rules below decide.
                        linkOrder = GetLinkOrderFromConnectionOwner(devices, link);
                    }

                    // An owner counts as a processor either as a Processor or as an Enclosure
                    // flagged IsProcessor.
                    bool isProcessor = (connectionOwner is Enclosure && ((Enclosure)connectionOwner).IsProcessor) || (connectionOwner is Processor);

                    if (isProcessor)
                    {
                        if (!linkOrder.HasValue && link.LinkInfo.LinkType != LinkType.Physical)
                        {
                            // No link order found on a non-physical link from a processor, so the first order after #0 is used.
                            linkOrder = 1;
                        }
                    }
                    else
                    {
                        if (!linkOrder.HasValue)
                        {
                            // Link is made from Remote Load to Station or any other devices does not support distinct links (ET...)
                            return null;
                        }
                    }

                    if (connectionOwner is ILinkConnectionOwner)
                    {
                        // The canvases holding the original link's shape are captured before
                        // conversion, because the converted connection may be a different Link
                        // whose shape must be drawn on those same canvases.
                        IList<DrawingCanvas> drawingCanvas = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(link);
                        connection = (connectionOwner as ILinkConnectionOwner).ConvertToCompatibleConnection(connection, connectable);
                        if (link != connection)
                        {
                            FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(connection as Link, drawingCanvas);
                        }
                    }

                    // Forced to Standard only for this Connect call; the saved value is put back
                    // in finally.
                    TLink.LinkAssignmentType = LinkAssignmentType.Standard;
                    // At this point linkOrder is null only when a processor owns a physical link
                    // with no existing orders, since every other null case has already returned or
                    // been set to 1.
                    connection.Connect(ConnectionParametersFactory.GetConnectionParameters(connection, connectable, linkOrder, true));
                    CommonActionHandler.AssignShapeForRubberBandContinuation(new List<IConnectable>() { connectable }, connection);
                    madeConnection = connection;
                }
                finally
                {
                    TLink.LinkAssignmentType = linkTypeBeforeConnect;
                }
            }

            return madeConnection;
        }

        /// <summary>
        /// Gets all DomainDeviceBases that are considering ILinkCapableParent based on connection owner and connectable.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="connectionOwner"></param>
        /// <param name="connectableOwner"></param>
        /// <returns></returns>
        protected IEnumerable<DomainDeviceBase> GetAllDevicesFromConnnectableAndConnectionOwner(IConnection connection, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // Devices of the connection owner come first, then those of the connectable owner.
            // Nothing is deduplicated, which doesn't matter to the caller because it only looks
            // for 0 and the maximum. Owners that are neither ControlStation nor Enclosure add
            // nothing, so the list can be empty.
            List<DomainDeviceBase> devices = new List<DomainDeviceBase>();

            // Device that link is connecting from.
            if (connectionOwner is ControlStation)
            {
                devices.AddRange(((ControlStation)connectionOwner).ObservableControlStationDevices);
            }
            if (connectionOwner is Enclosure)
            {
                devices.AddRange(((Enclosure)connectionOwner).ObservableEnclosureDevices);
            }

            // Device that link is connecting to.
            if (connectableOwner is ControlStation)
            {
                devices.AddRange(((ControlStation)connectableOwner).ObservableControlStationDevices);
            }
            if (connectableOwner is Enclosure)
            {
                devices.AddRange(((Enclosure)connectableOwner).ObservableEnclosureDevices);
            }

            return devices;
        }

        /// <summary>
        /// Gets the link order that is meant for programming.
        /// </summary>
        /// <param name="devices"></param>
        /// <returns>The link value that would be used for programming.</returns>
        protected int? GetLinkOrderFromConnectionOwner(List<DomainDeviceBase> devices, IConnection connection)
        {
            // Sort orders are read from each device's parent, not the device itself, so devices
            // sharing a parent contribute that parent's orders more than once. Null devices and
            // parents of other types are skipped.
            int? linkOrderForProgramming = null;

            List<int> allLinkOrder = new List<int>();
            foreach (var device in devices)
            {
                if (device != null)
                {
                    if (device.BelridorParent is ControlStation)
                    {
                        allLinkOrder.AddRange(((ControlStation)device.BelridorParent).GetSortOrderOfChildDeviceOnLink(connection));
                    }
                    else if (device.BelridorParent is Enclosure)
                    {
                        allLinkOrder.AddRange(((Enclosure)device.BelridorParent).GetSortOrderOfChildDeviceOnLink(connection));
                    }
                }
            }

            // If any device already holds order 0, the result is 0 and is not incremented below; a
            // maximum of 0 is only possible in that case.
            if (IsContainFirstDeviceOnLink(allLinkOrder))
            {
                linkOrderForProgramming = 0;
            }
            else if (allLinkOrder.Count() > 0)
            {
                linkOrderForProgramming = allLinkOrder.Max();
            }

            // Otherwise the next order after the highest is returned. Orders {2, 5} give 6, orders
            // {0, 3} give 0, and an empty list leaves the result null.
            var linkOrder = linkOrderForProgramming.HasValue ? linkOrderForProgramming + 1 : null;
            if (linkOrderForProgramming.HasValue && linkOrderForProgramming == 0)
            {
                linkOrder = linkOrderForProgramming;
            }
            return linkOrder;
        }

        /// <summary>
        /// Checks if list of sort order used in a given line contains the first device in that line.
        /// The first device in line list of link orders contains the link order number 0.
        /// </summary>
        /// <param name="sortOrders">The collection of link order numbers used in a specific line for programming.</param>
        /// <returns>Returns true if the collection contains the number 0. Otherwise returns fasle.</returns>
        private bool IsContainFirstDeviceOnLink(IEnumerable<int> sortOrders)
        {
            return sortOrders.Contains(0);
        }

        /// <summary>
        /// Overriden to update valid connections based on certain rules in the case of Link.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        protected override ConnectionResult GetUpdatedConnectionResult(ConnectionResult result, ConnectionType connectionType)
        {
            // The error code is kept from the incoming result; only the set of candidate
            // connections may change.
            var newResult = result;
            var origErrorCode = result.ConnectionErrorCode;
            var origAllConns = result.Connections;

            // if the connectable already has a link connected to it, then check the connectionOwner
            // to see if there is a link that accepts more connections and the link (origConn) has
            // succeeded or has giving us a multiple connection. We would like to connect to the link
            // instead of creating a new link
            if (origAllConns.OfType<Link>().Count() > 1)
            {
                // This filter runs over all connections in the result, not only links. It keeps
                // those that accept more connectables and support the requested type. For example,
                // three links of which one allows more narrow the candidates to that one.
                var linkConnsAllowingMore =
                    result.Connections.Where(conn => conn.AllowMoreConnectable && conn.ConnectionTypes.Contains(connectionType));

                // If none qualify, the original candidates are kept unchanged rather than leaving
                // an empty set.
                if (linkConnsAllowingMore.Any())
                {
                    origAllConns = linkConnsAllowingMore;
                }
            }

            // then create a new connection result and update it
            newResult = new ConnectionResult(origAllConns, origErrorCode);
            return base.GetUpdatedConnectionResult(newResult, connectionType);
        }
    }
}
