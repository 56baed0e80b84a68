/*
 * Looks up the cable data for a connection shape by going from the shape to the item that owns its
 * connection destination, then asking that item for its data.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public static class ConnectionShapeExtensionMethods
    {
        /// <summary>
        /// Get the cable data associated with this connection shape.
        /// The cable data is contained in the Connection which has this connection shape as a ConnectionEnd
        /// </summary>
        /// <param name="connectionShape">The connection shape for which to retrieve the cable data</param>
        /// <returns>The oblania cable data associated with this connection shape, or null if there is no such data</returns>
        public static OblaniaCableData GetOblaniaCableData(this ConnectionShape connectionShape)
        {
            // The result, including null, is whatever the destination's parent item returns.
            return connectionShape.ConnectionDestination.ParentGraphicalItem.GetOblaniaCableData();
        }
    }
}
