/*
 * Carries the session over a WebSocket. A ClientWebSocket connects to the Uri and offers the
 * configured subprotocols. A reader and a writer then adapt the message-based WebSocket traffic to
 * the byte-oriented IByteReader and IByteWriter. The reader runs a background receive loop that
 * joins frames into whole messages and queues them, and its TryRead calls pull bytes from that
 * queue across message boundaries. The writer buffers bytes in memory and sends them as one binary
 * message on WriteComplete. Every connect creates a CancellationTokenSource that the socket,
 * reader and writer share, and Disconnect cancels it to stop them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Mqtt.CommunicationsProvider;

internal class WebSocketCommunicationsProvider : CommunicationsProviderBase, IWebSocketCommunicationsProvider
{
    private readonly Uri uri;
    /// <summary>
    /// Offered by default; ClearSubProtocols removes it as well.
    /// </summary>
    private const string mqttV31SubProtocol = "mqttv3.1";
    private Action? actionToCallOnDisconnect;
    /// <summary>
    /// Created anew by every Connect overload; a caller's token is linked in, so cancelling that
    /// token or calling Disconnect cancels the connect, the receive loop and the writer's sends.
    /// </summary>
    private CancellationTokenSource? cancellationTokenSource;
    private ClientWebSocket? clientWebSocket;
    private bool disconnectInProcess;
    /// <summary>
    /// Copied into the ClientWebSocket options only at connect time, so edits apply to the next
    /// connection.
    /// </summary>
    private List<string> subProtocols;
    private WebSocketByteReader? webSocketByteReader;
    private WebSocketByteWriter? webSocketByteWriter;
    public WebSocketCommunicationsProvider(Uri uri)
        : base(nameof(WebSocketCommunicationsProvider))
    {
        this.uri = uri;
        subProtocols = [mqttV31SubProtocol];
    }

    public event EventHandler<ConnectionEstablishedEventArgs>? ConnectionEstablished;

    public event EventHandler? Disconnecting;

    public CancellationToken CancellationToken { get; private set; }

    public IEnumerable<string> SubProtocols => subProtocols;

    public Uri Uri => uri;

    internal IByteReader? ByteReader => webSocketByteReader;

    internal IByteWriter? ByteWriter => webSocketByteWriter;

    public void AddSubProtocol(string subProtocolToAdd)
    {
        // Blank entries and duplicates are ignored, so adding the same name twice leaves one
        // entry.
        if (!string.IsNullOrWhiteSpace(subProtocolToAdd) && !subProtocols.Contains(subProtocolToAdd))
        {
            subProtocols.Add(subProtocolToAdd);
        }
    }

    public void AddSubProtocol(IEnumerable<string> subProtocolsToAdd)
    {
        ArgumentNullException.ThrowIfNull(subProtocolsToAdd, nameof(subProtocolsToAdd));

        foreach (string subProtocol in subProtocolsToAdd)
        {
            AddSubProtocol(subProtocol);
        }
    }

    public void ClearSubProtocols()
    {
        // After this no subprotocol, not even the default, is offered until one is added.
        subProtocols = [];
    }

    public void Connect(Action disconnectNotifyAction)
    {
        cancellationTokenSource = new CancellationTokenSource();
        ConnectInternal(disconnectNotifyAction);
    }

    public void Connect(Action disconnectNotifyAction, CancellationToken cancellationToken)
    {
        // The linked source cancels when the caller's token fires or when Disconnect cancels it.
        cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        ConnectInternal(disconnectNotifyAction);
    }

    public Task ConnectAsync(Action disconnectNotifyAction)
    {
        cancellationTokenSource = new CancellationTokenSource();
        return ConnectInternalAsync(disconnectNotifyAction);
    }

    public Task ConnectAsync(Action disconnectNotifyAction, CancellationToken cancellationToken)
    {
        cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        return ConnectInternalAsync(disconnectNotifyAction);
    }

    public void Disconnect()
    {
        // Nested calls, such as the reader's close action firing during teardown, return at once
        // because of the flag.
        if (Connected && !disconnectInProcess)
        {
            disconnectInProcess = true;

            if (clientWebSocket != null)
            {
                _ = clientWebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, WebSocketCloseStatus.NormalClosure.ToString(), CancellationToken);
                clientWebSocket.Dispose();
                clientWebSocket = null;
            }
            // Cancelling before the reader and writer are disposed lets the receive loop and any
            // TryReadByte blocked in Take finish; the reader's Dispose waits for the loop to end.
            cancellationTokenSource?.Cancel();
            Disconnecting?.Invoke(this, EventArgs.Empty);
            if (Connected)
            {
                Connected = false;
                actionToCallOnDisconnect?.Invoke();
            }
            ClosedByteReaderAndWriter();
            // Disposed and cleared so that the next Connect creates a fresh source.
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
            disconnectInProcess = false;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void RemoveSubProtocol(string subProtocolToRemove)
    {
        if (subProtocolToRemove != null && subProtocols.Contains(subProtocolToRemove))
        {
            _ = subProtocols.Remove(subProtocolToRemove);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        Disconnect();
    }

    private void AddSubProtocolsToClientWebSocket()
    {
        if (clientWebSocket != null)
        {
            foreach (string subProtocol in subProtocols)
            {
                clientWebSocket.Options.AddSubProtocol(subProtocol);
            }
        }
    }

    private void ClosedByteReaderAndWriter()
    {
        webSocketByteReader?.Dispose();
        webSocketByteReader = null;

        webSocketByteWriter?.Dispose();
        webSocketByteWriter = null;
    }

    private void ConnectInternal(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;

        // Never null here, because every public Connect sets the source first; the token is stored
        // so that the socket, reader, writer and Disconnect all use the same one.
        if (cancellationTokenSource != null)
        {
            CancellationToken = cancellationTokenSource.Token;
        }
        clientWebSocket = new ClientWebSocket();
        AddSubProtocolsToClientWebSocket();

        // Blocks the caller; cancellation or a failed handshake comes out of Wait as an
        // AggregateException.
        clientWebSocket.ConnectAsync(Uri, CancellationToken).Wait();

        // Disconnect is passed as the reader's close action, so a close frame from the server or a
        // receive error tears the provider down.
        webSocketByteReader = new WebSocketByteReader(clientWebSocket, Disconnect, CancellationToken);

        webSocketByteWriter = new WebSocketByteWriter(clientWebSocket, CancellationToken);

        Task.Delay(1).Wait();

        ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(webSocketByteReader, webSocketByteWriter));
        // Set only after ConnectionEstablished subscribers hold the reader and writer; until then
        // Disconnect does nothing.
        Connected = true;
    }

    private async Task ConnectInternalAsync(Action disconnectNotifyAction)
    {
        actionToCallOnDisconnect = disconnectNotifyAction;

        if (cancellationTokenSource != null)
        {
            CancellationToken = cancellationTokenSource.Token;
        }
        clientWebSocket = new ClientWebSocket();
        AddSubProtocolsToClientWebSocket();

        await clientWebSocket.ConnectAsync(Uri, CancellationToken).ConfigureAwait(false);

        webSocketByteReader = new WebSocketByteReader(clientWebSocket, Disconnect, CancellationToken);

        webSocketByteWriter = new WebSocketByteWriter(clientWebSocket, CancellationToken);

        ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(webSocketByteReader, webSocketByteWriter));
        Connected = true;
    }

    /// <summary>
    /// Turns queued WebSocket messages into a byte stream. The constructor starts a loop that
    /// receives into a 16384-byte buffer, appends each frame to a MemoryStream and queues the bytes
    /// as one array when EndOfMessage arrives. For example, a 40000-byte message may arrive as
    /// 16384, 16384 and 7232 bytes and is queued as one 40000-byte array. A close frame or any
    /// exception queues the close action and ends the loop. Reads take the next array once the
    /// current one is used up, so one read can span two messages.
    /// </summary>
    private class WebSocketByteReader : IByteReader, IDisposable
    {
        private const int receiveBufferSize = 16384;
        private readonly CancellationToken cancellationToken;
        private byte[]? currentMessageBuffer;
        private int currentMessageBufferIndex;
        private bool disposed;
        /// <summary>
        /// BlockingCollection makes Take wait until the receive loop adds a message or the token is
        /// cancelled.
        /// </summary>
        private readonly BlockingCollection<byte[]> queue;
        private readonly Task receiveTask;

        public WebSocketByteReader(ClientWebSocket clientWebSocket, Action closeAction, CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
            queue = new BlockingCollection<byte[]>();
            receiveTask = Task.Run(async () =>
            {
                byte[] receiveBuffer = new byte[receiveBufferSize];
                ArraySegment<byte> arraySegment = new(receiveBuffer);
                MemoryStream memoryStream = new();
                bool continueReading = true;
                while (continueReading)
                {
                    try
                    {
                        WebSocketReceiveResult webSocketReceiveResult = await clientWebSocket.ReceiveAsync(arraySegment, cancellationToken).ConfigureAwait(false);
                        if (webSocketReceiveResult.CloseStatus != null)
                        {
                            // Queued: Disconnect disposes this reader and waits for this loop to end.
                            _ = Task.Run(() => closeAction?.Invoke());
                            continueReading = false;
                        }
                        else
                        {
                            // Only the first Count bytes of the shared receive buffer belong to
                            // this frame.
                            await memoryStream.WriteAsync(new ReadOnlyMemory<byte>(arraySegment.Array!, 0, webSocketReceiveResult.Count), cancellationToken).ConfigureAwait(false);
                            if (webSocketReceiveResult.EndOfMessage)
                            {
                                // ToArray copies the bytes, so the stream can be closed and
                                // replaced before the next message's frames arrive.
                                queue.Add(memoryStream.ToArray(), cancellationToken);
                                memoryStream.Close();
                                memoryStream = new MemoryStream();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, including cancellation by Disconnect, ends the loop the
                        // same way a close frame does.
                        // Queued: Disconnect disposes this reader and waits for this loop to end.
                        _ = Task.Run(() => closeAction?.Invoke());
                        continueReading = false;
                    }
                }
                memoryStream.Close();
            }, cancellationToken);
        }

        public int BytesReadCounter { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Blocks until a byte is available; returns false when cancellation interrupts the wait
        /// for a message.
        /// </summary>
        public bool TryReadByte(out byte byteRead)
        {
            GetCurrentMessage();
            if (currentMessageBuffer != null)
            {
                byteRead = currentMessageBuffer[currentMessageBufferIndex++];
                BytesReadCounter++;
                return true;
            }
            else
            {
                byteRead = 0;
                return false;
            }
        }

        public bool TryReadBytes(int numberOfBytesToRead, out byte[] bytesRead)
        {
            // Bytes consumed before a failure are not put back and still count in
            // BytesReadCounter; for example, asking for 4 bytes when 2 arrive before cancellation
            // returns false and an empty array, and adds 2 to the counter.
            byte[] bytes = new byte[numberOfBytesToRead];
            for (int i = 0; i < numberOfBytesToRead; i++)
            {
                if (TryReadByte(out byte value))
                {
                    bytes[i] = value;
                }
                else
                {
                    bytesRead = [];
                    return false;
                }
            }
            bytesRead = bytes;
            return true;
        }

        public bool TryReadUShort(out ushort uShortRead)
        {
            // The first byte read is passed as msb and the second as lsb.
            if (TryReadByte(out byte msb) && TryReadByte(out byte lsb))
            {
                uShortRead = UShortUtilities.Create(msb, lsb);
                return true;
            }
            uShortRead = 0;
            return false;
        }

        /// <summary>
        /// Zeroing this before a packet and reading it afterwards gives the number of bytes that
        /// packet used.
        /// </summary>
        public void ResetBytesReadCounter()
        {
            BytesReadCounter = 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Waits for the receive loop to end, which needs the token cancelled or the socket
                // closed first; Disconnect does both before it disposes the reader.
                if (receiveTask != null)
                {
                    if (!receiveTask.IsCompleted)
                    {
                        receiveTask.Wait();
                    }
                    receiveTask.Dispose();
                }
                queue?.Dispose();
                disposed = true;
            }
        }

        private void GetCurrentMessage()
        {
            try
            {
                // A new message is taken when none is loaded yet or when the index has passed the
                // end of the current one.
                if (currentMessageBuffer == null || currentMessageBufferIndex >= currentMessageBuffer.Length)
                {
                    currentMessageBuffer = queue.Take(cancellationToken);
                    currentMessageBufferIndex = 0;
                }
            }
            catch (OperationCanceledException)
            {
                // Clearing the buffer is what makes TryReadByte report false after cancellation.
                currentMessageBuffer = null;
                currentMessageBufferIndex = 0;
            }
        }
    }

    /// <summary>
    /// Collects written bytes in a MemoryStream that is set as the base writer's Stream. On
    /// WriteComplete it sends them as one binary WebSocket message and starts a new buffer. A send
    /// that fails with exactly one WebSocketException is swallowed, and any other failure is
    /// rethrown.
    /// </summary>
    private class WebSocketByteWriter : StreamByteWriter, IDisposable
    {
        private readonly CancellationToken cancellationToken;
        private readonly ClientWebSocket clientWebSocket;
        private MemoryStream? memoryStream;

        public WebSocketByteWriter(ClientWebSocket clientWebSocket, CancellationToken cancellationToken)
        {
            this.clientWebSocket = clientWebSocket;
            this.cancellationToken = cancellationToken;
            try
            {
                CreateMemoryStream();
            }
            catch (Exception)
            {
                memoryStream?.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void WriteComplete()
        {
            try
            {
                byte[] memoryStreamBytes = ((MemoryStream)Stream).ToArray();
                ArraySegment<byte> arraySegment = new(memoryStreamBytes);
                // Wait wraps failures in an AggregateException, which the catch below inspects.
                clientWebSocket.SendAsync(arraySegment, WebSocketMessageType.Binary, endOfMessage: true, cancellationToken).Wait();
                CreateMemoryStream();
            }
            catch (AggregateException aggregateException)
            {
                if (aggregateException.InnerExceptions.Count != 1 || aggregateException.InnerExceptions[0] is not WebSocketException)
                {
                    throw;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            memoryStream?.Dispose();
            memoryStream = null;
        }

        private void CreateMemoryStream()
        {
            memoryStream = new MemoryStream();
            Stream = memoryStream;
        }
    }
}
