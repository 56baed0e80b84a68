/*
 * An item in a riser grid cell, located by row and column ids. It reports its single connection
 * and link type, and gives drawing info for one end of that connection, with a flag for
 * connections crossing cells.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserConnectedItem
    {
        IConnection GetConnectedTo();
        LinkType GetLinkType();
        RiserConnectionInfo GetConnectionInfo(EndPointType endPointType, bool isCrossCellConnection);
        ConnectionType ConnectionType { get; }
        uint RowId { get; }
        uint ColumnId { get; }
    }
}
