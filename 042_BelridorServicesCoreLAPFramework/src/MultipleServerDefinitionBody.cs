/*
 * Describes one server in a MultipleServerDefinition reply: its href, type, protocol version,
 * network interfaces, enable state, IPL properties, and the protocol and port of each endpoint.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class ServerDefinition
    {
        public string href { get; set; }
        public string Type { get; set; }
        public string ProtocolVersion { get; set; }
        public IList<NetworkInterface> NetworkInterfaces { get; set; }
        public EnableState EnableState { get; set; }
        public IplProperties IPLProperties { get; set; }
        public IList<EndPoint> EndPoints { get; set; }
    }
    public class EndPoint
    {
        public string Protocol { get; set; }
        public int Port { get; set; }
    }
}
