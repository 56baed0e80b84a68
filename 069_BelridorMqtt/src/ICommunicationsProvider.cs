/*
 * Transport contract implemented by the TCP, TLS and WebSocket providers: connect, raise
 * ConnectionEstablished with a reader and writer, and call the notify action on disconnect.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Mqtt;

public interface ICommunicationsProvider : IDisposable
{
    event EventHandler<ConnectionEstablishedEventArgs>? ConnectionEstablished;
    event EventHandler? Disconnecting;

    bool Connected { get; }

    string Name { get; set; }

    void Connect(Action disconnectNotifyAction);

    Task ConnectAsync(Action disconnectNotifyAction);

    void Disconnect();
}
