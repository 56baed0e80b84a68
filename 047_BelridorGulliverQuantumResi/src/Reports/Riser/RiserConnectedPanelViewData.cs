/*
 * Represents a panel at a row and column of the riser grid that is reached through a connection.
 * It is built either from an actual connection or from a bare link type. It reports its connection
 * type, and it computes the connection endpoint information used to route lines: the point, the
 * bounds for the chosen grouping, the wiring pipes for cross-cell lines, and the side of the panel
 * the point is on.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System.Windows;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
	public class RiserConnectedPanelViewData : RiserViewData, IRiserConnectedItem
    {
        /// <summary>
        /// Exactly one of connection and linkType is meaningful, depending on which constructor
        /// ran. The unused one stays null or at its default value.
        /// </summary>
        Gulliver.DomainObjects.IConnection connection = null;
        LinkType linkType;

        public RiserConnectedPanelViewData(Gulliver.DomainObjects.IConnection connection, IRiserViewData parentViewData, uint rowId, uint columnId)
            :base(RiserViewType.PanelView, parentViewData)
        {
            RowId = rowId;
            ColumnId = columnId;
            this.connection = connection;
        }

        public RiserConnectedPanelViewData(Belridor.Gulliver.InfoObjects.ModelInfo.LinkType linkType, IRiserViewData parentViewData, uint rowId, uint columnId)
            : base(RiserViewType.PanelView, parentViewData)
        {
            RowId = rowId;
            ColumnId = columnId;
            this.linkType = linkType;
        }

        public DomainObjects.IConnection GetConnectedTo()
        {
            return this.connection;
        }

        public LinkType GetLinkType()
        {
            return this.linkType;
        }

        #region IConnectionView Members

        /// <summary>
        /// The drawing data must contain a connection point of the requested endpoint type, because
        /// First throws when none matches.
        /// </summary>
        public RiserConnectionInfo GetConnectionInfo(EndPointType endPointType, bool isCrossCellConnection)
        {
            RiserConnectionInfo riserConnectionInfo = new RiserConnectionInfo() { IsCrossCellConnection = isCrossCellConnection };
            IRiserDrawingData riserGridDrawingData = null;
            IRiserDrawingData riserDrawingData = GetDrawingData();
            var pos = riserDrawingData.ConnectionPoints.First(p => p.PointType == endPointType).Point;
            riserConnectionInfo.ConnectionPoint = pos;

            // Grouping by panel bounds the connection by this panel's own drawing. Any other
            // grouping uses the parent view's drawing as the grid.
            RiserGroupBy groupBy = (RiserGroupBy)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceHelper.ReportsGroupName, RiserPreferenceType.RiserReportGroupBy.ToString());
            if (groupBy == RiserGroupBy.Panel)
            {
                riserGridDrawingData = riserDrawingData;
            }
            else
            {
                riserGridDrawingData = ((IRiserViewData)ParentViewData).GetDrawingData();
            }
            riserConnectionInfo.Bounds = riserGridDrawingData.Bounds;
            riserConnectionInfo.BoundsOffset = riserGridDrawingData.Margin;
            // Cross-cell lines also need the row's horizontal pipes, the column's vertical pipes
            // and the enclosing cell's bounds so they can be routed between cells.
            if (riserConnectionInfo.IsCrossCellConnection)
            {
                riserConnectionInfo.HorizontalWiringPipes = RiserConnectionViewData.Instance.GetHorizontalWiringPipes(RowId);
                riserConnectionInfo.VerticalWiringPipes = RiserConnectionViewData.Instance.GetVerticalWiringPipes(ColumnId);

                var cell = RiserUtility.GetParentCellData(this);
                IRiserDrawingData riserCellDrawingData = cell.GetDrawingData();
                riserConnectionInfo.CellBounds = riserCellDrawingData.Bounds;
                riserConnectionInfo.CellBoundsOffset = riserCellDrawingData.Margin;
            }

            // The side is found by comparing the point with the horizontal midpoint of the panel.
            // For example, with Left 100 and Right 300 the midpoint is 200: X 250 gives Right, and
            // X 200 gives Left, because a tie counts as Left.
            riserConnectionInfo.ConnectionPosition = riserConnectionInfo.ConnectionPoint.X > ((riserDrawingData.Bounds.Right + riserDrawingData.Bounds.Left) / 2) ? ConnectionPosition.Right : ConnectionPosition.Left;
            return riserConnectionInfo;
        }

        #endregion

        #region IRiserConnectedItem Members

        /// <summary>
        /// 3-Way: Annotation rendering for Link between Stations
        /// </summary>
        public ConnectionType ConnectionType
        {
            get
            {
                // A connection-built panel uses its connection's first type, which is null if it
                // has none. A link-type-built panel maps its link type instead.
                if (connection != null)
                {
                    return this.connection.ConnectionTypes.FirstOrDefault();
                }
                else
                {
                    return linkType.GetLinkConnectionType();
                }
            }
        }

        #endregion

        #region IRiserConnectableItem Members

        public uint RowId
        {
            get;
            private set;
        }

        public uint ColumnId
        {
            get;
            private set;
        }

        #endregion
    }
}
