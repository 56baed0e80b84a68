/*
 * Opens a plain TCP connection to HostName and Port, optionally from a fixed local endpoint, and
 * hands a reader and writer over the NetworkStream to ConnectionEstablished subscribers. Connect
 * and ConnectAsync take the same steps and differ only in whether the caller blocks. Disconnect
 * acts only once Connected is true: it closes the socket, raises Disconnecting, then calls the
 * action passed to Connect.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Belridor.Mqtt.CommunicationsProvider;

internal class TcpCommunicationsProvider : CommunicationsProviderBase, ITcpCommunicationsProvider
{
    private Action? actionToCallOnDisconnect;
    private bool disconnectInProcess;
    private TcpClient? tcpClient;

    public TcpCommunicationsProvider(
        string hostName,
        int port,
        IPEndPoint? localIPEndPoint)
        : base(nameof(TcpCommunicationsProvider))
    {
        HostName = hostName;
        LocalIPEndPoint = localIPEndPoint;
        Port = port;
    }

    public event EventHandler<ConnectionEstablishedEventArgs>? ConnectionEstablished;

    public event EventHandler? Disconnecting;

    /// <summary>
    /// Set after the socket connects; when no LocalIPEndPoint was given, it holds the address and
    /// port the operating system picked.
    /// </summary>
    public IPEndPoint? BoundLocalIPEndPoint { get; private set; }

    /// <summary>
    /// Read only while the connection is being made, so a change takes effect at the next Connect.
    /// </summary>
    public bool BufferMessageUntilComplete { get; set; }

    public string HostName { get; private set; }

    public IPEndPoint? LocalIPEndPoint { get; private set; }

    public int Port { get; private set; }

    internal IByteWriter? ByteWriter { get; private set; }

    public void Connect(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;
        tcpClient = CreateTcpClient();
        // Blocks the caller; a connect failure comes out of Wait wrapped in an AggregateException.
        try
        {
            Task.Run(() => tcpClient.ConnectAsync(HostName, Port)).Wait();
        }
        catch
        {
            tcpClient.Close();
            tcpClient = null;
            throw;
        }
        UpdateLocalIPEndPoint();
        (IByteReader sessionByteReader, ByteWriter) = CreateByteReaderAndWriter(tcpClient.GetStream());
        ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(sessionByteReader, ByteWriter));
        // Set only after subscribers have received the reader and writer, so a connect that throws
        // leaves Connected false.
        Connected = true;
    }

    public async Task ConnectAsync(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;
        tcpClient = CreateTcpClient();
        await tcpClient.ConnectAsync(HostName, Port).ConfigureAwait(false);
        UpdateLocalIPEndPoint();
        (IByteReader sessionByteReader, ByteWriter) = CreateByteReaderAndWriter(tcpClient.GetStream());
        ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(sessionByteReader, ByteWriter));
        Connected = true;
    }

    public void Disconnect()
    {
        // The flag stops re-entry when a Disconnecting handler or the notify action calls
        // Disconnect again, so the notify action runs once per connection.
        if (Connected && !disconnectInProcess)
        {
            disconnectInProcess = true;
            tcpClient?.Close();
            tcpClient = null;

            Disconnecting?.Invoke(this, EventArgs.Empty);
            if (Connected)
            {
                Connected = false;
                actionToCallOnDisconnect?.Invoke();
            }
            disconnectInProcess = false;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        Disconnect();
    }

    private (IByteReader, IByteWriter) CreateByteReaderAndWriter(NetworkStream networkStream)
    {
        return (
            new StreamByteReader(networkStream),
            this.BufferMessageUntilComplete ? new BufferedStreamByteWriter(networkStream) : new StreamByteWriter(networkStream));
    }

    private TcpClient CreateTcpClient()
    {
        return this.LocalIPEndPoint != null ? new TcpClient(this.LocalIPEndPoint) : new TcpClient();
    }

    private void UpdateLocalIPEndPoint()
    {
        if (tcpClient != null)
        {
            BoundLocalIPEndPoint = (IPEndPoint)tcpClient.Client.LocalEndPoint!;
        }
    }
}
