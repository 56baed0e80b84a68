/*
 * Gives one box of a wiring diagram report its ordered links and the geometry that tells the
 * drawing code where each line starts and what area it may cross. GetConnections reads the
 * processor link connections of the device's default graphical object once, sorts them by link
 * number and caches them. The indexed GetConnectionInfo then uses that cached list to pick the
 * matching request point and to share out the parent's right margin. The association overload
 * instead uses the box's own end point and the enclosing cell's wiring pipes. Row and column ids
 * fixed at construction select the shared pipe sets, and ConnectionType maps the enclosure kind to
 * a network type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// View Data which represents a RiserConnectionOwner
    /// For Ex : Grafik T, HomeWorks QS Device, Style Controller, QS Star coupler and Energi Pak Hub
    /// </summary>
    public class RiserConnectionOwnerViewData : RiserItemViewData, IRiserConnectionOwner, IRiserConnectedItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RiserConnectionOwnerViewData"/> class.
        /// </summary>
        /// <param name="deviceItem">The device item.</param>
        /// <param name="parentViewData">The parent view data.</param>
        /// <param name="rowId">The row id.</param>
        /// <param name="columnId">The column id.</param>
        public RiserConnectionOwnerViewData(DeviceLocationControlIntentItem deviceItem, IRiserViewData parentViewData, uint rowId, uint columnId)
            : base(deviceItem, parentViewData)
        {
            // Row and column place the box in the report grid. The shared RiserConnectionViewData
            // uses the row to fetch horizontal pipes and the column to fetch vertical pipes.
            this.RowId = rowId;
            this.ColumnId = columnId;
        }

        /// <summary>
        /// Row Id.
        /// </summary>
        public uint RowId { get; private set; }

        /// <summary>
        /// Column Id.
        /// </summary>
        public uint ColumnId { get; private set; }

        #region IRiserConnectionOwner Members

        /// <summary>
        /// Get the list of Connection for which connections are created.
        /// For ex, HomeWorksQS will return a List of orange connections when the Link numbers are split.
        /// If the Link Number is not split, it will return a single "Black" connection
        /// </summary>
        /// <returns>List of IConnection</returns>
        public IEnumerable<IConnection> GetConnections()
        {
            var device = this.DeviceData.DomainObject;
            // The list is built only when nothing is cached yet and the device has a default
            // graphical object. If either is missing, nothing is cached and a later call tries
            // again.
            if (connections == null && device != null && device.DefaultAssignedGraphicalObject != null)
            {
                //// Sort connections for panels - which are ordered by link numbers
                this.connections = new List<IConnection>(((IGraphicalDomainObject)device.DefaultAssignedGraphicalObject).ConnectionInfo.GetAllProcessorLinkConnections().OrderBy(link => ((Link)link).GetLinkNumber()));
            }

            if (this.connections != null)
            {
                return this.connections;
            }

            // Returns a new empty list rather than null, so callers can always enumerate. The
            // empty list is not stored.
            return new List<IConnection>();
        }

        /// <summary>
        /// Gets the info of a link for connection at connectionIndex.
        /// Since, IRiserConnectionOwner can have multiple connections - returns the connection point and the bounds of the cell.
        /// </summary>
        /// <param name="connectionIndex">Index of the connection in connections as returned in GetConnections</param>
        /// <param name="isCrossCellConnection">True if the IRiserConnectionOwner on which the connection will be drawn is in a cell different from the rest of the source connections.</param>
        /// <returns>RiserConnectionInfo</returns>
        /// <exception cref="System.IndexOutOfRangeException">Connection Index is out of Range</exception>
        public RiserConnectionInfo GetConnectionInfo(int connectionIndex, bool isCrossCellConnection)
        {
            // The count comes only from the list cached by GetConnections, so GetConnections must
            // have filled it first. An index outside zero to count minus one throws before any
            // drawing data is read.
            if (connectionIndex >= connections.Count || connectionIndex < 0)
            {
                throw new IndexOutOfRangeException("Connection Index is out of Range");
            }

            // IsConnectionOwner marks this info as coming from the owning side; the association
            // overload leaves it unset.
            RiserConnectionInfo info = new RiserConnectionInfo { IsCrossCellConnection = isCrossCellConnection, IsConnectionOwner = true };
            IRiserDrawingData drawingData = this.GetDrawingData();
            IRiserDrawingData parentDrawingData = this.ParentViewData.GetDrawingData();
            // The n-th Request end point pairs with the n-th sorted connection, so the drawing
            // data must hold at least as many Request points as there are connections, or
            // ElementAt throws.
            info.ConnectionPoint = drawingData.ConnectionPoints.Where(p => p.PointType == EndPointType.Request).ElementAt(connectionIndex).Point;

            if (info.IsCrossCellConnection)
            {
                // A line that leaves its cell may route through the shared pipes of this box's row
                // and column.
                info.HorizontalWiringPipes = Singleton<RiserConnectionViewData>.Instance.GetHorizontalWiringPipes(this.RowId);
                info.VerticalWiringPipes = Singleton<RiserConnectionViewData>.Instance.GetVerticalWiringPipes(this.ColumnId);
                IRiserDrawingData cellDrawingData = RiserUtility.GetParentCellData(this).GetDrawingData();
                // Left edge and width come from the parent, while top and height come from the
                // enclosing cell. The line may therefore run the parent's full width but stays
                // inside the cell's vertical band.
                info.Bounds = new Rect(parentDrawingData.Bounds.Left, cellDrawingData.Bounds.Top, parentDrawingData.Bounds.Width, cellDrawingData.Bounds.Height);
                info.BoundsOffset = cellDrawingData.Margin;
            }
            else
            {
                info.Bounds = parentDrawingData.Bounds;
                // Each link gets its own right offset, spread evenly over the parent's right
                // margin. With a right margin of 40 and three connections, index 0 gets 40*1/4 =
                // 10, index 1 gets 20 and index 2 gets 30, so parallel lines do not overlap. The
                // left, top and bottom margins are kept as they are.
                info.BoundsOffset = new Thickness(
                    parentDrawingData.Margin.Left,
                    parentDrawingData.Margin.Top,
                   (parentDrawingData.Margin.Right * (connectionIndex + 1)) / (connections.Count + 1),
                    parentDrawingData.Margin.Bottom);
            }

            return info;
        }

        #endregion IRiserConnectionOwner Members

        #region IRiserConnectedItem Members

        /// <summary>
        /// Gets the connection this item is connected to.
        /// </summary>
        /// <returns>IConnection</returns>
        public IConnection GetConnectedTo()
        {
            // Null until SetNetwrokConnection stores a connection.
            return this.connectedTo;
        }

        /// <summary>
        /// Gets the info of an association link
        /// </summary>
        /// <param name="endPointType">Type of the end point.</param>
        /// <param name="isCrossCellConnection">True if the IRiserConnectionOwner on which the connection will be drawn is in a cell different from the rest of the source connections.</param>
        /// <returns>RiserConnectionInfo</returns>
        public RiserConnectionInfo GetConnectionInfo(EndPointType endPointType, bool isCrossCellConnection)
        {
            RiserConnectionInfo info = new RiserConnectionInfo { IsCrossCellConnection = isCrossCellConnection };
            // First throws when the drawing data has no end point of the requested type, so the
            // box must expose one for every type callers ask for.
            info.ConnectionPoint = this.GetDrawingData().ConnectionPoints.First(p => p.PointType == endPointType).Point;
            IRiserDrawingData cellDrawingData = RiserUtility.GetParentCellData(this).GetDrawingData();
            // Unlike the indexed overload, these lines always get the row and column pipes,
            // whatever isCrossCellConnection says.
            info.HorizontalWiringPipes = Singleton<RiserConnectionViewData>.Instance.GetHorizontalWiringPipes(this.RowId);
            info.VerticalWiringPipes = Singleton<RiserConnectionViewData>.Instance.GetVerticalWiringPipes(this.ColumnId);
            info.Bounds = cellDrawingData.Bounds;
            //// caliclating the new margin based on the network processor will be present on left of circuit label as well as the gulliver network.
            info.BoundsOffset = new Thickness(cellDrawingData.Margin.Left-
                RiserUtility.GetScaledValue(20, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X), cellDrawingData.Margin.Top, cellDrawingData.Margin.Right, cellDrawingData.Margin.Bottom-
                RiserUtility.GetScaledValue(25, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y));
            //// Gulliver Network Processor should not allow any other network to be drawn on top of the gulliver network.
            //// Setting the cell bounds explicitly to the cell bounds as the riser cEll will be top allowing no network to be drawn on top of it.
            //// Hence the Gulliver Network should be displayed above the processors.
            IRiserDrawingData parentCellData = RiserUtility.GetParentCellData(this).GetDrawingData();
            // CellBounds and CellBoundsOffset keep the cell rectangle with its unchanged margin.
            // BoundsOffset differs: its left margin is reduced by 20 scaled by the grid's X
            // factor, and its bottom margin by 25 scaled by the Y factor.
            info.CellBounds = parentCellData.Bounds;
            info.CellBoundsOffset = parentCellData.Margin;
            return info;
        }

        /// <summary>
        /// Gets the type of the network connection of the device.
        /// </summary>
        /// <returns>ConnectionType</returns>
        public ConnectionType ConnectionType
        {
            get
            {
                // Only enclosures get a network type. Any other object, or a missing domain object
                // caught by the null-conditional check, yields null.
                if (this.DeviceData.DomainObject?.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Enclosure)
                {
                    var enclosure = (Enclosure)this.DeviceData.DomainObject;

                    // The checks run in order and the first match wins, so an enclosure that
                    // passes several checks takes the earliest. A null EnclosureInfo skips the
                    // three enclosure-type checks, and an enclosure that matches none falls
                    // through to the default network.
                    if (enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                    {
                        return NetworkConnectionType.MyRoomNetwork;
                    }
                    else if (enclosure.IsLimelightCellularGateway())
                    {
                        return NetworkConnectionType.CellularNetwork;
                    }
                    else if (enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub())
                    {
                        return NetworkConnectionType.ViveNetwork;
                    }
                    else if (enclosure.ModelInfo.IsOblaniaHub())
                    {
                        return NetworkConnectionType.OblaniaNetwork;
                    }
                    else if (enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAthenaProcessor())
                    {
                        // This processor type reports no network type, the same result as a
                        // non-enclosure.
                        return null;
                    }
                    else
                    {
                        return NetworkConnectionType.GulliverNetwork;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the network connection this item is connected to.
        /// </summary>
        /// <param name="connection"></param>
        public void SetNetwrokConnection(IConnection connection)
        {
            // Overwrites any earlier connection; GetConnectedTo returns whatever was stored last.
            this.connectedTo = connection;
        }

        #endregion IRiserConnectedItem Members

        /// <summary>
        /// Gets the link type.
        /// </summary>
        /// <returns>LinkType</returns>
        public LinkType GetLinkType()
        {
            // Always the LinkType default value, whatever the device.
            return default(LinkType);
        }

        /// <summary>
        /// Source connection's pipe is altered if item is wired, else the pipe will have default thickness
        /// </summary>
        public bool IsWiredConnection
        {
            // False when ModelInfo is missing. Otherwise true unless either hub check on the model
            // matches, so those hubs keep the default pipe thickness.
            get { return DeviceData.ModelInfo != null && !DeviceData.ModelInfo.IsOblaniaHub() && !DeviceData.ModelInfo.IsClearConnectTypeXHub(); }
        }

        /// <summary>
        /// List of connections.
        /// </summary>
        private List<IConnection> connections;

        /// <summary>
        /// The network connection set through SetNetwrokConnection. It is kept apart from the
        /// cached link list, which holds the connections this box owns.
        /// </summary>
        private IConnection connectedTo;
    }
}
