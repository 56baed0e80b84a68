/*
 * Written here (not in the first commit): the outcome of one IConnectionCreator.Connect, written from
 * the creators that fill it and ConnectionShapeActionHandler that reads it: the combined status, the
 * error texts by error code, the connection types tried and the connections made.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ConnectionActionResult
    {
        public ConnectionStatus Status { get; set; }

        public IDictionary<Enum, string> Errormessage { get; set; }

        public IList<ConnectionType> ConnectionTypes { get; set; }

        public IList<IConnection> Connections { get; set; }
    }
}
