/*
 * A WebSocket connection to a broker at Uri, offering the listed subprotocols.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Mqtt.CommunicationsProvider;

public interface IWebSocketCommunicationsProvider : ICommunicationsProvider
{
    CancellationToken CancellationToken { get; }

    IEnumerable<string> SubProtocols { get; }

    Uri Uri { get; }

    /// <summary>
    /// One overload adds a single subprotocol and the other adds several at once; RemoveSubProtocol
    /// and ClearSubProtocols undo them.
    /// </summary>
    void AddSubProtocol(string subProtocolToAdd);

    void AddSubProtocol(IEnumerable<string> subProtocolsToAdd);

    void ClearSubProtocols();

    /// <summary>
    /// Adds a cancellation token to the base interface's Connect; ConnectAsync below is the
    /// awaitable form with the same arguments.
    /// </summary>
    void Connect(Action disconnectNotifyAction, CancellationToken cancellationToken);

    Task ConnectAsync(Action disconnectNotifyAction, CancellationToken cancellationToken);

    void RemoveSubProtocol(string subProtocolToRemove);
}
