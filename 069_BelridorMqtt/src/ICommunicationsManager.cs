/*
 * Wraps an ICommunicationsProvider and adds a keep-alive time, a registered server session and the
 * sending of control packets; its Connect takes the keep-alive time alongside the disconnect
 * callback.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Mqtt;

internal interface ICommunicationsManager : IDisposable
{
    ICommunicationsProvider CommunicationsProvider { get; }

    ushort KeepAliveTime { get; }

    string Name { get; set; }

    IServerSession? ServerSession { get; }

    void Connect(ushort keepAliveTime, Action disconnectNotifyAction);

    Task ConnectAsync(ushort keepAliveTime, Action disconnectNotifyAction);

    void Disconnect();

    void OnConnectionAcknowledgement();

    void RegisterServerSession(IServerSession serverSession);

    void SendControlPacket(IControlPacket controlPacket);
}
