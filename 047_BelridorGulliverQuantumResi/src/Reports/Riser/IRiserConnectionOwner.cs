/*
 * A riser grid cell item that owns several connections. GetConnectionInfo takes a connection index
 * rather than an end point, unlike IRiserConnectedItem.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserConnectionOwner
    {
        IEnumerable<IConnection> GetConnections();
        RiserConnectionInfo GetConnectionInfo(int connectionIndex, bool isCrossCellConnection);
        uint RowId { get; }
        uint ColumnId { get; }
        bool IsWiredConnection { get; }
    }
}
