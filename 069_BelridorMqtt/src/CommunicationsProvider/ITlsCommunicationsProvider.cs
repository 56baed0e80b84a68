/*
 * A TLS connection to a broker; the host name is the TargetHost of the authentication options.
 */
using System.Net;
using System.Net.Security;

namespace Belridor.Mqtt.CommunicationsProvider;

public interface ITlsCommunicationsProvider : ICommunicationsProvider
{
    IPEndPoint? BoundLocalIPEndPoint { get; }

    /// <summary>
    /// Gets or sets whether each packet is collected in memory and sent in one write.
    /// </summary>
    bool BufferMessageUntilComplete { get; set; }

    string HostName { get; }

    IPEndPoint? LocalIPEndPoint { get; }

    int Port { get; }

    SslClientAuthenticationOptions SslClientAuthenticationOptions { get; }
}
