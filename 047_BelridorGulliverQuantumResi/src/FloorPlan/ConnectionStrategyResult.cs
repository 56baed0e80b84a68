/*
 * Written here (not in the first commit): the outcome of one connection strategy's Connect for one
 * connectable, written from the strategies that fill it (DirectConnectionStrategyBase and its
 * subclasses) and DirectConnectionCreator that reads it. A value type: a strategy starts from
 * default(ConnectionStrategyResult).
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public struct ConnectionStrategyResult
    {
        public ConnectionStatus Status { get; set; }

        public Enum ConnectionErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public IConnection Connection { get; set; }
    }
}
