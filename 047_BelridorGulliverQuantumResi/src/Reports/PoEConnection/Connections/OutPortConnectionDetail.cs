/*
 * Adds a destination id to the in-port detail, so an outgoing connection records both its owner
 * and where it leads.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    /// <summary>
    /// Class representing Connection detail (source)
    /// </summary>
    public class OutPortConnectionDetail: InPortConnectionDetail
    {
        public OutPortConnectionDetail(uint ownerId, uint destinationID, ConnectionPointProviderDelegate  connectionPointProviderHandler)           
            : base(ownerId, connectionPointProviderHandler)
        {
            // The destination is only stored; the connection point is still computed from the
            // owner id alone.
            this.DestinationID = destinationID;
        }

        /// <summary>
        /// Gets the Destination of the OutPort Connection.
        /// </summary>
        public uint DestinationID { get; private set; }
    }
}
