/*
 * A plain TCP connection to a broker at HostName and Port, optionally bound to a local endpoint.
 */
using System.Net;

namespace Belridor.Mqtt.CommunicationsProvider;

public interface ITcpCommunicationsProvider : ICommunicationsProvider
{
    IPEndPoint? BoundLocalIPEndPoint { get; }

    /// <summary>
    /// Gets or sets whether each packet is collected in memory and sent in one write.
    /// </summary>
    bool BufferMessageUntilComplete { get; set; }

    string HostName { get; }

    IPEndPoint? LocalIPEndPoint { get; }

    int Port { get; }
}
