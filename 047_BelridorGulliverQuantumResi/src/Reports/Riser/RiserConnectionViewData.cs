/*
 * Turns a riser report's view tree into drawable connection data, either as routed lines between
 * items or as short stubs for the typical view. GetConnectionData picks the mode. The full mode
 * first walks the tree to split items into connection owners and connected items, and connects
 * network ports to matching owners. It then draws each owner's chain of connected items, and
 * finally any wired groups that have no owner. The two pipe dictionaries are rebuilt on every full
 * pass and read by the public getters and by the link sorting, so they reflect the last report
 * generated.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// One shared instance, created through the Singleton base and the private constructor, holds
    /// the per-row and per-column wiring pipes between calls.
    /// </summary>
    public class RiserConnectionViewData : Singleton<RiserConnectionViewData>
    {
        /// <summary>
        /// Keyed by floor row id; refilled from the grid's row headers on each full pass, and its
        /// key order is taken as the floor order when sorting links.
        /// </summary>
        private Dictionary<uint, HorizontalWiringPipes> horizontalWiringPipes = new Dictionary<uint, HorizontalWiringPipes>();
        /// <summary>
        /// Keyed by riser column id, plus an extra entry under key 0; its key order is taken as the
        /// column order when sorting links.
        /// </summary>
        private Dictionary<uint, VerticalWiringPipes> verticalWiringPipes = new Dictionary<uint, VerticalWiringPipes>();

        private RiserConnectionViewData()
        {
        }

        /// <summary>
        /// Returns null for a row id that the last full pass did not register, including before any
        /// pass has run.
        /// </summary>
        public HorizontalWiringPipes GetHorizontalWiringPipes(uint rowId)
        {
            if (horizontalWiringPipes.ContainsKey(rowId))
            {
                return horizontalWiringPipes[rowId];
            }

            return null;
        }

        public VerticalWiringPipes GetVerticalWiringPipes(uint columnId)
        {
            if (verticalWiringPipes.ContainsKey(columnId))
            {
                return verticalWiringPipes[columnId];
            }

            return null;
        }

        /// <summary>
        /// Gives the position of the pipe in the column key order, with key 0 first; a pipe that is
        /// not stored also yields 0.
        /// </summary>
        public int GetIndexOfVerticalWiringPipe(VerticalWiringPipes pipe)
        {
            if (verticalWiringPipes.ContainsValue(pipe))
            {
                return verticalWiringPipes.Values.ToList().IndexOf(pipe);
            }

            return 0;
        }

        public IEnumerable<IRiserConnectionData> GetConnectionData(IRiserViewData riserData)
        {
            // The typical view is used when the grouping preference is RoomType, when
            // CreatePlaceHolderLinks is set, or when the placeholder-moves preference is false;
            // only when all three fail are routed lines built.
            if ((RiserGroupBy)PreferenceManager.Instance.GetPreferenceValue("Reports", "RiserReportGroupBy", PreferenceTypes.Device)
                == RiserGroupBy.RoomType
                || RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks
                || !(bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.RiserReportUsePlaceholderMoves, PreferenceTypes.Device))
            {
                return GenerateTypicalConnectionsData(riserData);
            }

            return GenerateConnectionsData(riserData);
        }

        private List<IRiserConnectionData> GenerateConnectionsData(IRiserViewData riserData)
        {
            List<IRiserConnectionData> childDatas = new List<IRiserConnectionData>();

            if (riserData != null)
            {
                // Cleared first so pipes from an earlier report do not survive into this one.
                horizontalWiringPipes.Clear();
                verticalWiringPipes.Clear();

                var gridDataView = (RiserGridViewData)riserData.ChildViewData.First(data => data.ViewType == RiserViewType.GridView);
                if (gridDataView != null)
                {
                    // One horizontal pipe per floor row, in row header order, which later sorting
                    // relies on.
                    gridDataView.RowHeaders.ForEach(floor => horizontalWiringPipes[floor.Id] = new HorizontalWiringPipes());
                    // Added before the risers so key 0 always comes first in the column order; a
                    // riser whose Id is 0 would reuse this entry.
                    verticalWiringPipes[0] = new VerticalWiringPipes();
                    gridDataView.ColumnHeaders.ForEach(riser => verticalWiringPipes[riser.Id] = new VerticalWiringPipes());

                    List<IRiserViewData> connectionOwners = new List<IRiserViewData>();
                    List<IRiserViewData> connectables = new List<IRiserViewData>();
                    // Fills both lists in one depth-first walk of the whole view tree, starting at
                    // the root rather than the grid.
                    GetRiserConnectionOwnerAndConnectables(riserData, connectionOwners, connectables);

                    // Generate data for network first
                    childDatas.AddRange(CreateConnectionDataForNetwork(connectionOwners));

                    // Groups connected items by the connection they report, so each group becomes
                    // one chain of lines.
                    var connectableGroupByConnection = connectables
                                                        .Where(connectable => (connectable as IRiserConnectedItem).GetConnectedTo() != null)
                                                        .GroupBy(connectable => (connectable as IRiserConnectedItem).GetConnectedTo())
                                                        .ToDictionary(group => group.Key, group => group.ToList());

                    // Only wired owners that are not networks are drawn here, because networks
                    // were handled just above.
                    foreach (IRiserConnectionOwner connectionOwner in connectionOwners.OfType<IRiserConnectionOwner>().Except(connectionOwners.OfType<RiserNetworkViewData>()).Where(co => co.IsWiredConnection))
                    {
                        int connectionIndex = 0;
                        // Each group drawn for this owner is removed below so the later pass does
                        // not draw it a second time. Removing is allowed here because the loop
                        // walks a new dictionary returned by GetSortedLinkConnections.
                        foreach (var conectionGroup in GetSortedLinkConnections(connectionOwner, connectableGroupByConnection))
                        {
                            // The index increases per drawn group and selects which port on the
                            // owner the chain starts from.
                            childDatas.AddRange(CreateConnectionsFor(connectionOwner as IRiserViewData, conectionGroup.Key, connectionIndex++, conectionGroup.Value));
                            connectableGroupByConnection.Remove(conectionGroup.Key);
                        }
                    }

                    // Generate wires
                    connectableGroupByConnection.ForEach(
                        conectionGroup =>
                        {
                            // What remains are groups with no wired owner; they are drawn only for
                            // wired link types, with no owner, so the chain starts at the first
                            // item.
                            if (conectionGroup.Key.ConnectionTypes.Any(ct => ct.IsWiredLinkConnection()))
                            {
                                childDatas.AddRange(CreateConnectionsFor(null, conectionGroup.Key, 0, conectionGroup.Value));
                            }
                        });
                }
            }

            return childDatas;
        }

        /// <summary>
        /// When the owner's first connection is a Link, groups are ordered by the Y of their first
        /// item's end point, so chains are stacked top to bottom. Otherwise the owner's groups are
        /// kept in the grouping order. Either way, connections without connected items are left
        /// out.
        /// </summary>
        private Dictionary<IConnection, List<IRiserViewData>> GetSortedLinkConnections(
                                                    IRiserConnectionOwner connectionOwner,
                                                    Dictionary<IConnection, List<IRiserViewData>> connectableGroupByConnection)
        {
            List<IConnection> connections = connectionOwner.GetConnections().ToList();
            if (connections.FirstOrDefault() is Link)
            {
                Dictionary<IConnection, Tuple<double, IEnumerable<IRiserViewData>>> connectionConnectableMap = new Dictionary<IConnection, Tuple<double, IEnumerable<IRiserViewData>>>();
                connections.ForEach(connection =>
                {
                    // A connection that no item reported is skipped rather than drawn as an empty
                    // chain.
                    List<IRiserViewData> connectables = connectableGroupByConnection.ContainsKey(connection) ? connectableGroupByConnection[connection] : null;
                    if (connectables?.Any() ?? false)
                    {
                        connectionConnectableMap[connection] = GetSortedLinkConnectables(connectionOwner, connection, connectables);
                    }
                });

                return connectionConnectableMap.OrderBy(item => item.Value.Item1).ToDictionary(item => item.Key, item => item.Value.Item2.ToList());
            }
            else
            {
                return connectableGroupByConnection.Where(item => connections.Contains(item.Key)).ToDictionary(item => item.Key, item => item.Value);
            }
        }

        /// <summary>
        /// Recursive walk. An item that is an owner goes only into the owner list even if it is
        /// also a connected item. A connected item is kept only if it reports a connection or has a
        /// link type other than None. Children are walked in every case.
        /// </summary>
        private void GetRiserConnectionOwnerAndConnectables(IRiserViewData risersData,
                                                List<IRiserViewData> connectionOwners,
                                                List<IRiserViewData> connectables)
        {
            if (risersData != null)
            {
                if (risersData is IRiserConnectionOwner)
                {
                    connectionOwners.Add(risersData);
                }
                else if (risersData is IRiserConnectedItem)
                {
                    IRiserConnectedItem connectable = risersData as IRiserConnectedItem;
                    if (connectable.GetConnectedTo() != null
                        || connectable.GetLinkType() != LinkType.None)
                    {
                        connectables.Add(risersData);
                    }
                }

                foreach (IRiserViewData child in risersData.ChildViewData)
                {
                    GetRiserConnectionOwnerAndConnectables(child, connectionOwners, connectables);
                }
            }
        }

        /// <summary>
        /// Builds a chain of lines between consecutive items, starting at the owner when one is
        /// given. For owner O and items [A, B, C] this yields O-A, A-B and B-C. With a null owner
        /// it yields A-B and B-C. An empty or null list yields no lines.
        /// </summary>
        private IList<IRiserConnectionData> CreateConnectionsFor(IRiserViewData connectionOwner,
                                                                 IConnection connection,
                                                                 int connectionIndex,
                                                                 List<IRiserViewData> riserConnectables)
        {
            IList<IRiserConnectionData> connectionsData = new List<IRiserConnectionData>();

            // Every line in the chain uses the connection's first type.
            var connectionType = connection.ConnectionTypes.FirstOrDefault();
            if (riserConnectables != null && riserConnectables.Any())
            {
                //initialize
                IRiserViewData previousRiserData = connectionOwner;
                RiserConnectionInfo sourceConnectorInfo = null, targetConnectorInfo = null;
                foreach (IRiserViewData riserData in riserConnectables)
                {
                    // Only false on the first pass when there is no owner, which skips a line to
                    // nothing.
                    if (previousRiserData != null)
                    {
                        GetConnectorInfos(previousRiserData, riserData, connection, connectionIndex, out sourceConnectorInfo, out targetConnectorInfo);
                        connectionsData.Add(CreateConnectionLine(sourceConnectorInfo, targetConnectorInfo, connectionType));
                    }

                    previousRiserData = riserData;
                }
            }

            return connectionsData;
        }

        /// <summary>
        /// Orders a link's items for drawing and returns the sort key used by
        /// GetSortedLinkConnections. Items on the start floor come first. Then the side of the
        /// start floor with more items is drawn before the side with fewer. On a tie, rows after
        /// the start row come first.
        /// </summary>
        private Tuple<double, IEnumerable<IRiserViewData>> GetSortedLinkConnectables(IRiserConnectionOwner connectionOwner, IConnection connection, List<IRiserViewData> riserConnectables)
        {
            // The start cell is the owner's; without an owner, the first item's cell is used
            // instead.
            uint rowId = 0, colId = 0;
            if (connectionOwner != null)
            {
                rowId = connectionOwner.RowId;
                colId = connectionOwner.ColumnId;
            }
            else
            {
                IRiserConnectedItem connectable = (IRiserConnectedItem)riserConnectables.First();
                rowId = connectable.RowId;
                colId = connectable.ColumnId;
            }

            List<uint> rowIds = horizontalWiringPipes.Keys.ToList();
            var currentRowIndex = rowIds.IndexOf(rowId);
            List<uint> columnIds = verticalWiringPipes.Keys.ToList();
            var currentColumnIndex = columnIds.IndexOf(colId);
            // Rotates the columns so the start column comes first: with keys [0, 10, 20, 30] and a
            // start at 20, the order is [20, 30, 0, 10].
            List<uint> orderedRisers = columnIds.Skip(currentColumnIndex).Concat(columnIds.Take(currentColumnIndex)).ToList();

            // RowIndex holds the row id, and ColumnIndex holds the position in the rotated column
            // order. Items are sorted by that position, then grouped by the row's position in the
            // floor order. Grouping keeps the column order inside each floor. The query is
            // deferred, so each Where below runs it again.
            var groupedConnectable = riserConnectables.Select(item =>
                                                    {
                                                        IRiserConnectedItem connectable = item as IRiserConnectedItem;
                                                        return new
                                                        {
                                                            Connectable = item,
                                                            RowIndex = connectable.RowId,
                                                            ColumnIndex = orderedRisers.IndexOf(connectable.ColumnId)
                                                        };
                                                    })
                                                    .OrderBy(item => item.ColumnIndex)
                                                    .GroupBy(item => rowIds.IndexOf(item.RowIndex));

            // Split by row position relative to the start row: later positions, earlier positions,
            // and the start row itself.
            var connectablesBelowCurrentRow = groupedConnectable.Where(item => item.Key > currentRowIndex).SelectMany(grp => grp);
            var connectablesAboveCurrentRow = groupedConnectable.Where(item => item.Key < currentRowIndex).SelectMany(grp => grp);
            var connectablesInCurrentRow = groupedConnectable.Where(item => item.Key == currentRowIndex).SelectMany(grp => grp);

            List<IRiserViewData> orderedConnectables = new List<IRiserViewData>();
            // Items on the start floor are drawn first, and their containers are marked bottom to
            // top.
            connectablesInCurrentRow.ForEach(item =>
            {
                orderedConnectables.Add(item.Connectable);
                UpdateIsBottomToTop(RiserUtility.GetConnectableContainerViewData(item.Connectable));
            });

            // Containers for rows before the start row are also marked bottom to top; rows after
            // it are left unchanged.
            connectablesAboveCurrentRow.ForEach(item => UpdateIsBottomToTop(RiserUtility.GetConnectableContainerViewData(item.Connectable)));

            // With rows [r0, r1, r2, r3, r4] and a start at r2, this gives [r2, r1, r0, r4, r3].
            // Ascending order over it then gives r1 before r0, and descending order gives r3
            // before r4, so each side is walked outward from the start floor.
            List<uint> orderedFloor = rowIds.Skip(currentRowIndex + 1).Concat(rowIds.Take(currentRowIndex + 1)).Reverse().ToList();

            // Count() runs the deferred query again, so it sees the same items as the ForEach
            // calls above.
            if (connectablesBelowCurrentRow.Count() < connectablesAboveCurrentRow.Count())
            {
                orderedConnectables.AddRange(connectablesAboveCurrentRow.OrderBy(item => orderedFloor.IndexOf(item.RowIndex)).Select(item => item.Connectable));
                orderedConnectables.AddRange(connectablesBelowCurrentRow.OrderByDescending(item => orderedFloor.IndexOf(item.RowIndex)).Select(item => item.Connectable));
            }
            else
            {
                orderedConnectables.AddRange(connectablesBelowCurrentRow.OrderByDescending(item => orderedFloor.IndexOf(item.RowIndex)).Select(item => item.Connectable));
                orderedConnectables.AddRange(connectablesAboveCurrentRow.OrderBy(item => orderedFloor.IndexOf(item.RowIndex)).Select(item => item.Connectable));
            }

            // The Y of the first ordered item's end point becomes the group's sort key; callers
            // only pass non-empty lists.
            return new Tuple<double, IEnumerable<IRiserViewData>>(GetConnectionInfo(
                orderedConnectables.First(),
                EndPointType.End,
                false).ConnectionPoint.Y,
                orderedConnectables);
        }

        /// <summary>
        /// A null container, which the lookup can return, is ignored.
        /// </summary>
        private void UpdateIsBottomToTop(RiserConnectableContainerViewData containerViewData)
        {
            if (containerViewData != null)
            {
                containerViewData.IsBottomToTop = true;
            }
        }

        private IRiserConnectionData CreateConnectionLine(RiserConnectionInfo sourceConnectorInfo, RiserConnectionInfo destinationConnectorInfo, ConnectionType connectionType)
        {
            // The route comes from PathFinder between the two connector infos. The line is marked
            // as owned when its source info says it starts at an owner.
            RiserConnectionData riserConnectionData = new RiserConnectionData(
                                PathFinder.GetConnectionLine(
                                            sourceConnectorInfo,
                                            destinationConnectorInfo),
                                                connectionType,
                                                sourceConnectorInfo.IsConnectionOwner);

            return riserConnectionData;
        }

        private void GetConnectorInfos(
                                        IRiserViewData sourceRiserData,
                                        IRiserViewData targetRiserData,
                                        IConnection connection,
                                        int connectionIndex,
                                        out RiserConnectionInfo sourceConnectorInfo,
                                        out RiserConnectionInfo targetConnectorInfo)
        {
            var sourceCell = RiserUtility.GetParentCellData(sourceRiserData);
            var targetCell = RiserUtility.GetParentCellData(targetRiserData);
            // Items in different parent cells get connector points meant for crossing between
            // cells.
            bool isCrossCellConnection = sourceCell != targetCell;

            // An owner starts from the port picked by the connection index; any other source
            // starts from its Start end point. The target always ends at its End end point.
            if (sourceRiserData is IRiserConnectionOwner)
            {
                sourceConnectorInfo = GetConnectionOwnerConnectionInfo(
                                        sourceRiserData,
                                        connectionIndex,
                                        isCrossCellConnection);
            }
            else
            {
                sourceConnectorInfo = GetConnectionInfo(
                                        sourceRiserData,
                                        EndPointType.Start,
                                        isCrossCellConnection);
            }

            targetConnectorInfo = GetConnectionInfo(
                                        targetRiserData,
                                        EndPointType.End,
                                        isCrossCellConnection);
        }

        private RiserConnectionInfo GetConnectionOwnerConnectionInfo(
                                                            IRiserViewData riserViewData,
                                                            int connectionIndex,
                                                            bool isCrossCellConnection)
        {
            return (riserViewData as IRiserConnectionOwner).GetConnectionInfo(connectionIndex, isCrossCellConnection);
        }

        private RiserConnectionInfo GetConnectionInfo(
                                                IRiserViewData riserViewData,
                                                EndPointType endPointType,
                                                bool isCrossCellConnection)
        {
            return (riserViewData as IRiserConnectedItem).GetConnectionInfo(endPointType, isCrossCellConnection);
        }

        /// <summary>
        /// Builds short stubs instead of routed lines. This path does not clear or fill the pipe
        /// dictionaries, so they keep whatever the last full pass left.
        /// </summary>
        private List<IRiserConnectionData> GenerateTypicalConnectionsData(IRiserViewData riserData)
        {
            List<IRiserConnectionData> childDatas = new List<IRiserConnectionData>();

            if (riserData != null)
            {
                var gridDataView = (RiserGridViewData)riserData.ChildViewData.First(data => data.ViewType == RiserViewType.GridView);
                if (gridDataView != null)
                {
                    List<IRiserViewData> connectionOwners = new List<IRiserViewData>();
                    List<IRiserViewData> connectables = new List<IRiserViewData>();
                    GetRiserConnectionOwnerAndConnectables(riserData, connectionOwners, connectables);

                    // Set connections for network
                    SetConnectionForNetwork(connectionOwners);

                    // Every item in the owner list is an IRiserConnectionOwner, so the cast here
                    // does not yield null.
                    foreach (var connectionOwner in connectionOwners)
                    {
                        IRiserConnectionOwner owner = connectionOwner as IRiserConnectionOwner;

                        var connections = owner.GetConnections();
                        int i = 0;
                        foreach (var conn in connections)
                        {
                            // Ports are indexed in connection order, so the i-th connection gets a
                            // right-facing stub at port i.
                            var connInfo = owner.GetConnectionInfo(i++, false);

                            childDatas.Add(new RiserTypicalConnectionData(
                                new List<Point>() { connInfo.ConnectionPoint },
                                ConnectionPosition.Right,
                                conn.ConnectionTypes.FirstOrDefault()));
                        }
                        // An owner that is also connected to something upstream gets a left-facing
                        // stub at its end point.
                        if (connectionOwner is IRiserConnectedItem)
                        {
                            var riserConnectedItem = connectionOwner as IRiserConnectedItem;
                            if (riserConnectedItem.GetConnectedTo() != null)
                            {
                                var connInfo = riserConnectedItem.GetConnectionInfo(EndPointType.End, false);

                                childDatas.Add(new RiserTypicalConnectionData(
                                    new List<Point>() { connInfo.ConnectionPoint },
                                    ConnectionPosition.Left,
                                    (connectionOwner as IRiserConnectedItem).ConnectionType));
                            }
                        }
                    }

                    // Each connected item gets a stub at both its start and end points, placed on
                    // whichever side its connector info reports.
                    foreach (var connectable in connectables)
                    {
                        ConnectionType connectionType = ((IRiserConnectedItem)connectable).ConnectionType;

                        RiserConnectionInfo connInfo = GetConnectionInfo(connectable, EndPointType.Start, false);
                        childDatas.Add(new RiserTypicalConnectionData(
                                    new List<Point>() { connInfo.ConnectionPoint },
                                    connInfo.ConnectionPosition,
                                    connectionType));

                        connInfo = GetConnectionInfo(connectable, EndPointType.End, false);
                        childDatas.Add(new RiserTypicalConnectionData(
                                    new List<Point>() { connInfo.ConnectionPoint },
                                    connInfo.ConnectionPosition,
                                    connectionType));
                    }
                }
            }

            return childDatas;
        }

        /// <summary>
        /// Pairs each network connection, across all networks and in their order, with the first
        /// remaining non-network owner whose connection type matches the connection's first type.
        /// Candidates are sorted by RowId descending, then ColumnId ascending. Each match is
        /// removed, so an owner is connected to at most one network connection. For example, with
        /// two matching connections and candidates at rows 5, 3 and 5, both row-5 candidates are
        /// taken, the lower column first. Connections are made again on every call.
        /// </summary>
        private IEnumerable<IRiserViewData> SetConnectionForNetwork(List<IRiserViewData> riserConnectionOwners)
        {
            List<IRiserViewData> networkConnectables = new List<IRiserViewData>();
            // Set connections for network
            IEnumerable<RiserNetworkViewData> networks = riserConnectionOwners.OfType<RiserNetworkViewData>();
            // Networks are excluded first; owners that are not connected items cannot be matched.
            List<IRiserConnectedItem> others = riserConnectionOwners.Except(networks)
                .OfType<IRiserConnectedItem>()
                .OrderByDescending(item => item.RowId).ThenBy(item => item.ColumnId)
                .ToList();
            networks.SelectMany(n => n.GetConnections())
                .ToList()
                .ForEach(conn =>
                {
                    var connectable = others.FirstOrDefault(item => item.ConnectionType == conn.ConnectionTypes.FirstOrDefault());
                    if (connectable != null)
                    {
                        conn.Connect(new NetwrokConnectionParameter(connectable));
                        others.Remove(connectable);
                        networkConnectables.Add((IRiserViewData)connectable);
                    }
                });

            return networkConnectables;
        }

        private IList<IRiserConnectionData> CreateConnectionDataForNetwork(List<IRiserViewData> riserConnectionOwners)
        {
            List<IRiserConnectionData> connectionsData = new List<IRiserConnectionData>();
            // The items just connected are grouped by what GetConnectedTo now reports, so each
            // network connection can find its items.
            var connectableGroupByConnection = SetConnectionForNetwork(riserConnectionOwners)
                                                .GroupBy(connectable => (connectable as IRiserConnectedItem).GetConnectedTo())
                                                .ToDictionary(group => group.Key, group => group.ToList());

            foreach (RiserNetworkViewData connectionOwner in riserConnectionOwners.OfType<RiserNetworkViewData>())
            {
                int connectionIndex = 0;
                // The port index advances only for connections that have matched items, so ports
                // are numbered over drawn connections only.
                foreach (var connection in connectionOwner.GetConnections())
                {
                    if (connectableGroupByConnection.ContainsKey(connection))
                    {
                        // MyRoomNetwork and CellularNetwork connections are drawn as a
                        // right-facing stub at the network port instead of a routed line.
                        if (connection.ConnectionTypes.FirstOrDefault() == NetworkConnectionType.MyRoomNetwork
                            || connection.ConnectionTypes.FirstOrDefault() == NetworkConnectionType.CellularNetwork)
                        {
                            var connInfo = connectionOwner.GetConnectionInfo(connectionIndex++, false);

                            connectionsData.Add(new RiserTypicalConnectionData(
                                new List<Point>() { connInfo.ConnectionPoint },
                                ConnectionPosition.Right,
                                connection.ConnectionTypes.FirstOrDefault()));

                            // Cellular connections also get a left-facing stub at each matched
                            // item of cellular type.
                            if (connection.ConnectionTypes.FirstOrDefault() == NetworkConnectionType.CellularNetwork)
                            {
                                var connectables = connectableGroupByConnection[connection];
                                foreach (var connectable in connectables)
                                {
                                    var connectionItem = connectable as IRiserConnectedItem;
                                    if (connectionItem.ConnectionType == NetworkConnectionType.CellularNetwork
                                        && connectionItem != null)
                                    {
                                        connInfo = connectionItem.GetConnectionInfo(EndPointType.End, false);
                                        connectionsData.Add(new RiserTypicalConnectionData(
                                            new List<Point>() { connInfo.ConnectionPoint },
                                            ConnectionPosition.Left,
                                            connectionItem.ConnectionType));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other network type is drawn as a full chain of lines starting at
                            // the network's port.
                            connectionsData.AddRange(CreateConnectionsFor(connectionOwner, connection, connectionIndex++, connectableGroupByConnection[connection]));
                        }
                    }
                }
            }

            return connectionsData;
        }
    }
}
