/*
 * Joins a communications provider to a server session. When the provider reports a connection, the
 * manager keeps its writer for SendControlPacket and starts one long-running task that parses
 * packets from its reader and hands each to the registered session. When the reader runs dry or a
 * packet cannot be parsed, the connection is over and the provider is disconnected, which calls the
 * notify action given to Connect. Sends are validated, written one whole packet at a time under a
 * lock, and dropped while no connection is open; a session's in-flight packets then time out or
 * are resent when the session resumes. After the connect acknowledgment a ping request goes out
 * whenever KeepAliveTime seconds pass without a send.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

internal class CommunicationsManager : ICommunicationsManager
{
    private readonly IClientBehavior clientBehavior;
    private readonly Timer keepAliveTimer;
    private readonly Lock sendLock = new();
    private IByteWriter? byteWriter;
    private bool disposed;
    private bool keepAliveStarted;

    public CommunicationsManager(ICommunicationsProvider communicationsProvider, IClientBehavior clientBehavior)
    {
        CommunicationsProvider = communicationsProvider;
        this.clientBehavior = clientBehavior;
        keepAliveTimer = new Timer(_ => SendControlPacket(ProtocolFactory.CreatePingRequestControlPacket(clientBehavior)));
        CommunicationsProvider.ConnectionEstablished += OnConnectionEstablished;
        CommunicationsProvider.Disconnecting += OnDisconnecting;
    }

    public ICommunicationsProvider CommunicationsProvider { get; }

    public ushort KeepAliveTime { get; private set; }

    public string Name
    {
        get => CommunicationsProvider.Name;
        set => CommunicationsProvider.Name = value;
    }

    public IServerSession? ServerSession { get; private set; }

    public void Connect(ushort keepAliveTime, Action disconnectNotifyAction)
    {
        KeepAliveTime = keepAliveTime;
        CommunicationsProvider.Connect(disconnectNotifyAction);
    }

    public Task ConnectAsync(ushort keepAliveTime, Action disconnectNotifyAction)
    {
        KeepAliveTime = keepAliveTime;
        return CommunicationsProvider.ConnectAsync(disconnectNotifyAction);
    }

    public void Disconnect()
    {
        CommunicationsProvider.Disconnect();
    }

    public void Dispose()
    {
        if (!disposed)
        {
            CommunicationsProvider.Dispose();
            CommunicationsProvider.ConnectionEstablished -= OnConnectionEstablished;
            CommunicationsProvider.Disconnecting -= OnDisconnecting;
            keepAliveTimer.Dispose();
            disposed = true;
        }
    }

    public void OnConnectionAcknowledgement()
    {
        keepAliveStarted = true;
        RestartKeepAliveTimer();
    }

    public void RegisterServerSession(IServerSession serverSession)
    {
        ServerSession = serverSession;
    }

    public void SendControlPacket(IControlPacket controlPacket)
    {
        controlPacket.Validate();
        using (sendLock.EnterScope())
        {
            if (byteWriter is null)
            {
                return;
            }

            try
            {
                controlPacket.WriteData(byteWriter);
            }
            catch (Exception exception) when (exception is IOException or ObjectDisposedException)
            {
                // The connection is going away; the receive task reports it.
                return;
            }
        }

        RestartKeepAliveTimer();
    }

    private void OnConnectionEstablished(object? sender, ConnectionEstablishedEventArgs connectionEstablishedEventArgs)
    {
        IByteWriter connectionByteWriter = connectionEstablishedEventArgs.ByteWriter;
        using (sendLock.EnterScope())
        {
            byteWriter = connectionByteWriter;
        }

        Task.Factory.StartNew(() => ReceiveControlPackets(connectionEstablishedEventArgs.ByteReader, connectionByteWriter), TaskCreationOptions.LongRunning);
    }

    private void OnDisconnecting(object? sender, EventArgs eventArgs)
    {
        using (sendLock.EnterScope())
        {
            byteWriter = null;
        }

        keepAliveStarted = false;
        keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private void ReceiveControlPackets(IByteReader byteReader, IByteWriter connectionByteWriter)
    {
        try
        {
            IControlPacket? controlPacket;
            while ((controlPacket = ProtocolParser.Parse(byteReader, clientBehavior)) is not null)
            {
                ServerSession?.ProcessReceivedPacket(controlPacket);
            }
        }
        catch (Exception)
        {
            // A malformed packet ends the connection, as the end of the stream does.
        }

        // Only this connection is closed; a later one has its own writer.
        if (ReferenceEquals(byteWriter, connectionByteWriter))
        {
            CommunicationsProvider.Disconnect();
        }
    }

    private void RestartKeepAliveTimer()
    {
        if (keepAliveStarted && KeepAliveTime > 0 && !disposed)
        {
            keepAliveTimer.Change(KeepAliveTime * 1000, Timeout.Infinite);
        }
    }
}
