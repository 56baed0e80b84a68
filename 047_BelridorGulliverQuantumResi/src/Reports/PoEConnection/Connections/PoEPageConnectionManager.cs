/*
 * Pairs input and output ports into same-page connections and turns them into drawable paths. A
 * port waits in a dictionary until its partner arrives: input ports are keyed by OwnerID and
 * output ports by DestinationID. A pair matches when the two values are equal, whichever port
 * arrives first. Clear disposes everything still held, whether paired or not.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    public class PoEPageConnectionManager : Singleton<PoEPageConnectionManager>
    {
        private readonly Dictionary<uint, InPortConnectionDetail> inConnections = new Dictionary<uint, InPortConnectionDetail>();
        private readonly Dictionary<uint, OutPortConnectionDetail> outConnections = new Dictionary<uint, OutPortConnectionDetail>();
        private readonly List<PoESamePageConnection> connections = new List<PoESamePageConnection>();

        private PoEPageConnectionManager()
        {
        }

        protected override void OnCleanUp()
        {
            this.Clear();
        }

        public void Clear()
        {
            // Ports that never found a partner are disposed here, since no connection owns them.
            this.outConnections.Values.ForEach(o => o.Dispose());

            this.inConnections.Values.ForEach(i => i.Dispose());

            this.connections.ForEach(c => c.Dispose());

            this.outConnections.Clear();
            this.inConnections.Clear();
            this.connections.Clear();
        }

        public IEnumerable<Path> CreateConnectionPaths()
        {
            var result = new List<Path>();

            // Paths are built in the output ports' OwnerID order. Because the line creator
            // remembers drawn legs, this order decides which lines get hops over which.
            foreach (PoESamePageConnection item in this.connections.OrderBy(c => c.OutPortConnection.OwnerID))
            {
                result.Add(item.CreateConnection());
            }

            return result;
        }

        public void AddInputConnectionPort(InPortConnectionDetail inputPort)
        {
            if (this.outConnections.ContainsKey(inputPort.OwnerID))
            {
                //Creating connection
                this.CreateConnection(inputPort, this.outConnections[inputPort.OwnerID]);
                // The matched port leaves the waiting dictionary, so from now on it is disposed
                // only through its connection.
                this.outConnections.Remove(inputPort.OwnerID);
            }
            else
            {
                // Dictionary.Add throws if a second unmatched input port arrives with the same
                // OwnerID.
                this.inConnections.Add(inputPort.OwnerID, inputPort);
            }
        }

        public void AddOutPutConnectionPort(OutPortConnectionDetail outputPort)
        {
            if (this.inConnections.ContainsKey(outputPort.DestinationID))
            {
                //Creating connection
                this.CreateConnection(this.inConnections[outputPort.DestinationID], outputPort);
                this.inConnections.Remove(outputPort.DestinationID);
            }
            else
            {
                // Dictionary.Add throws if a second unmatched output port arrives with the same
                // DestinationID.
                this.outConnections.Add(outputPort.DestinationID, outputPort);
            }
        }

        private void CreateConnection(InPortConnectionDetail inport, OutPortConnectionDetail outport)
        {
            var connection = new PoESamePageConnection(inport, outport);
            this.connections.Add(connection);
        }
    }
}
