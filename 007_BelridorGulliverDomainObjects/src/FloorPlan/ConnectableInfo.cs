/*
 * Records one connectable item together with the connectables associated with it, the connection
 * types involved, its place in an ordering and an optional power booster model.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class ConnectableInfo
    {
        public IConnectable Connectable;
        public IList<IConnectable> AssociatedConnectables;
        public IList<ConnectionType> ConnectionTypes;
        public int Order;
        public ModelInfo? PowerBoosterModelInfo;

        /// <summary>
        /// Keeps the passed lists by reference, so later changes the caller makes to them also show
        /// up here.
        /// </summary>
        public ConnectableInfo(IConnectable conn,
            IList<IConnectable> associatedConnectables,
            IList<ConnectionType> connectionTypes, int order,
            ModelInfo? powerBoosterModelInfo)
        {
            Connectable = conn;
            AssociatedConnectables = associatedConnectables;
            ConnectionTypes = connectionTypes;
            Order = order;
            PowerBoosterModelInfo = powerBoosterModelInfo;
        }
    }
}
