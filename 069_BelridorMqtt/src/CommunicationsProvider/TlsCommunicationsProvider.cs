/*
 * Opens a TCP connection, wraps it in an SslStream and authenticates as a client with the given
 * options before handing a reader and writer over the encrypted stream to ConnectionEstablished
 * subscribers. The host name comes from the options' TargetHost, so one name is used both to
 * connect and to authenticate. The reader calls Disconnect when the stream closes. Disconnect
 * disposes the SslStream and the socket, raises Disconnecting and then calls the action passed to
 * Connect, once per connection.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Mqtt.CommunicationsProvider;

internal class TlsCommunicationsProvider : CommunicationsProviderBase, ITlsCommunicationsProvider
{
    private readonly SslClientAuthenticationOptions sslClientAuthenticationOptions;
    private readonly int port;
    private readonly IPEndPoint? localIPEndPoint;
    private Action? actionToCallOnDisconnect;
    private bool disconnectInProcess;
    private SslStream? sslStream;
    private TcpClient? tcpClient;

    public TlsCommunicationsProvider(
        SslClientAuthenticationOptions sslClientAuthenticationOptions,
        int port,
        IPEndPoint? localIPEndPoint)
        : base(nameof(TlsCommunicationsProvider))
    {
        this.sslClientAuthenticationOptions = sslClientAuthenticationOptions;
        this.port = port;
        this.localIPEndPoint = localIPEndPoint;
        // Falls back to an empty string when TargetHost is null.
        HostName = sslClientAuthenticationOptions.TargetHost ?? string.Empty;
    }

    public event EventHandler<ConnectionEstablishedEventArgs>? ConnectionEstablished;

    public event EventHandler? Disconnecting;

    public IPEndPoint? BoundLocalIPEndPoint { get; private set; }

    public bool BufferMessageUntilComplete { get; set; }

    public string HostName { get; }

    public IPEndPoint? LocalIPEndPoint => localIPEndPoint;

    public int Port => port;

    public SslClientAuthenticationOptions SslClientAuthenticationOptions => sslClientAuthenticationOptions;

    internal IByteWriter? ByteWriter { get; private set; }

    public void Connect(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;
        tcpClient = CreateTcpClient();
        try
        {
            Task.Run(() => tcpClient.ConnectAsync(HostName, Port)).Wait();
            UpdateLocalIPEndPoint();
            // With leaveInnerStreamOpen false, disposing the SslStream also closes the NetworkStream
            // beneath it.
            sslStream = new SslStream(tcpClient.GetStream(), leaveInnerStreamOpen: false);
            // The handshake uses CancellationToken.None, so it runs until it completes or fails; Wait
            // rethrows a failure inside an AggregateException.
            sslStream.AuthenticateAsClientAsync(sslClientAuthenticationOptions, CancellationToken.None).Wait();
            (IByteReader sessionByteReader, ByteWriter) = CreateByteReaderAndWriter(sslStream);
            ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(sessionByteReader, ByteWriter));
            Connected = true;
        }
        catch
        {
            sslStream?.Dispose();
            sslStream = null;
            tcpClient?.Close();
            tcpClient = null;
            throw;
        }
    }

    public async Task ConnectAsync(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;
        tcpClient = CreateTcpClient();
        await tcpClient.ConnectAsync(HostName, Port).ConfigureAwait(false);
        UpdateLocalIPEndPoint();
        sslStream = new SslStream(tcpClient.GetStream(), leaveInnerStreamOpen: false);
        await sslStream.AuthenticateAsClientAsync(SslClientAuthenticationOptions, CancellationToken.None).ConfigureAwait(false);
        (IByteReader sessionByteReader, ByteWriter) = CreateByteReaderAndWriter(sslStream);
        ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(sessionByteReader, ByteWriter));
        Connected = true;
    }

    public void Disconnect()
    {
        // Disconnecting handlers, the notify action and the reader's close callback may all call
        // back in; the flag turns those nested calls into no-ops.
        if (Connected && !disconnectInProcess)
        {
            disconnectInProcess = true;
            // Both fields are cleared after closing so that a later Connect starts from a fresh
            // socket and stream.
            if (sslStream != null)
            {
                sslStream.Close();
                sslStream.Dispose();
                sslStream = null;
            }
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

    private (IByteReader, IByteWriter) CreateByteReaderAndWriter(SslStream sslStream)
    {
        // The reader gets Disconnect as its close action, so a stream closed from the far end
        // tears the provider down; the writer type depends on BufferMessageUntilComplete at
        // connect time.
        return (
            new StreamByteReader(sslStream) { OnStreamCloseAction = Disconnect, },
            this.BufferMessageUntilComplete ? new BufferedStreamByteWriter(sslStream) : new StreamByteWriter(sslStream));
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
