/*
 * Written from its callers (MultipleConnectionOptionsOverlayData, ConnectionData, the connection handlers): one choice
 * offered when a connection is drawn, the connection types and the connections of one connection owner, or the
 * results of a connection attempt.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class ConnectionOptionsOverlayData
    {
        public ConnectionOptionsOverlayData(List<ConnectionType> connectionTypes, IConnectionOwner connectionOwner, List<IConnection> connections, bool isGroupedByConnectionOwner = false)
        {
            ConnectionType = connectionTypes;
            ConnectionOwner = connectionOwner;
            Connections = connections;
            IsGroupedByConnectionOwner = isGroupedByConnectionOwner;
        }

        public ConnectionOptionsOverlayData(List<ConnectionType> connectionTypes, IConnectionOwner connectionOwner, List<ConnectionResult> connectionResult)
            : this(connectionTypes, connectionOwner, connectionResult.SelectMany(result => result.Connections).ToList())
        {
            ConnectionResult = connectionResult;
        }

        public List<ConnectionType> ConnectionType { get; }

        public IConnectionOwner ConnectionOwner { get; }

        public List<IConnection> Connections { get; }

        public List<ConnectionResult> ConnectionResult { get; }

        /// <summary>One choice per connection owner (the panels of a DIN-rail enclosure).</summary>
        public bool IsGroupedByConnectionOwner { get; }
    }
}
