/*
 * Connects a link to an HVAC controller through the base strategy, then assigns or unassigns the
 * remote zone on that link based on the controller.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class HVACControllerConnectionStrategy : DirectConnectionStrategyBase
    {
        /// <summary>
        /// Exposes the actual connecting component when call from within this class so as to be able to react to special
        /// cases.
        /// </summary>
        /// <param name="inputConnection">The current connection.</param>
        /// <param name="connectable">The selected connectale which is</param>
        /// <param name="result">The connection result.</param>
        /// <returns>The current connection or a valid existing connection</returns>
        /// <param name="connectionOwner"> The link owner </param>
        /// <param name="connectableOwner"> The HVAC device </param>
        protected override IConnection MakeActualConnection(IConnection inputConnection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // The base strategy makes the connection first, and the zone step runs afterwards on
            // whatever it returned, including null.
            IConnection madeConnection = base.MakeActualConnection(inputConnection, connectable, result, connectionOwner, connectableOwner);
            
            AssignHVACZoneOnSuccessfulLinkConnection(madeConnection, connectable);

            return madeConnection;
        }

        /// <summary>
        /// Assign VHAC zone to the link connection.
        /// </summary>
        /// <param name="inputConnection"></param>
        /// <param name="connectable"></param>
        private void AssignHVACZoneOnSuccessfulLinkConnection(IConnection inputConnection, IConnectable connectable)
        {
            // Nothing happens unless the made connection is a Link and the connectable is a
            // LinkNode. A null connection also fails the cast and is skipped.
            var link = inputConnection as Link;
            if (link != null)
            {
                LinkNode linkNode = connectable as LinkNode;
                if (linkNode != null)
                {
                    // The node's parent is passed as a DomainDeviceBase, which is null if the
                    // parent is of another type.
                    link.AssignOrUnassignRemoteZoneBasedOnHVACControllerLink(linkNode.BelridorParent as DomainDeviceBase);
                }
            }
        }
    }
}
