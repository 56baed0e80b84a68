/*
 * Server end of the named pipe. Each instance owns one NamedPipeServerStream and serves one
 * client. StartCommunicationServer begins an asynchronous wait for a client. On connect, the
 * callback starts a read loop on a background task and spawns a sibling instance on the same pipe
 * name, so the next client can connect while this one is served. The read loop gathers chunks
 * until the pipe reports a complete message, passes the text to the handler and writes any
 * non-empty reply back on the same stream. Siblings share the handler and the optional registry
 * bag, which is the only place they are kept.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

using Belridor.Gulliver.CoreInfrastructure.Logging;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication
{
    [BelridorLogging]
    public class IPCCommunicationService
    {
        /// <summary>
        /// Maps request text to reply text; a null or empty reply sends nothing. When the handler
        /// is null, no reply is produced and no sibling listener can be started.
        /// </summary>
        private readonly Func<string, string> _messageHandler;
        /// <summary>
        /// Shared by all siblings, and each new listener is added to it; when null, siblings run
        /// without being tracked anywhere.
        /// </summary>
        private readonly ConcurrentBag<IPCCommunicationService> _instanceRegistry;
        /// <summary>
        /// Set by StopCommunicationServer, cleared by StartCommunicationServer and checked in the
        /// connection callback, so that a wait ended by closing the stream is not completed on a
        /// disposed stream.
        /// </summary>
        private bool _isStopping;
        private readonly object _lockingObject = new object();

        public IPCCommunicationService(Func<string, string> messageHandler, ConcurrentBag<IPCCommunicationService> instanceRegistry = null)
        {
            _messageHandler = messageHandler;
            _instanceRegistry = instanceRegistry;
        }

        private static ILogger<IPCCommunicationService> Log => BelridorLogging<IPCCommunicationService>.Log;

        /// <summary>
        /// Gets the named pipe server connected with current client.
        /// </summary>
        /// <value>
        /// The named pipe server.
        /// </value>
        public NamedPipeServerStream PipeServer { get; private set; }

        public string PipeName { get; private set; }

        /// <summary>
        /// Starts the communication server.
        /// </summary>
        /// <param name="pipeName">Name of the pipe.</param>
        public void StartCommunicationServer(string pipeName)
        {
            try
            {
                Log.LogInformation("Pipe Server | Starting on pipe: {PipeName}", pipeName);
                PipeName = pipeName;
                _isStopping = false;
                // The ??= keeps a stream that already exists; after a stop has set it to null, a
                // fresh stream is created.
                PipeServer ??= CreateServerStream(pipeName);
                // Returns at once; WaitForConnectionCallBack runs when a client connects or when
                // the stream is closed.
                PipeServer.BeginWaitForConnection(WaitForConnectionCallBack, PipeServer);

                Log.LogInformation("Pipe Server | Listening on pipe: {PipeName}", pipeName);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Pipe Server | Error starting server on pipe: {PipeName}", pipeName);
            }
        }

        /// <summary>
        /// Stops the communication server.
        /// </summary>
        /// <param name="pipeName">Name of the pipe.</param>
        public void StopCommunicationServer(string pipeName)
        {
            // Set before closing, so that a pending connection callback does nothing once the
            // stream goes away.
            _isStopping = true;
            try
            {
                if (PipeServer?.IsConnected ?? false)
                {
                    PipeServer.Disconnect();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Pipe Server | Error stopping server on pipe: {PipeName}", pipeName);
            }
            finally
            {
                // Only this instance's stream is closed; siblings held in the registry keep
                // listening.
                PipeServer?.Close();
                PipeServer?.Dispose();
                PipeServer = null;
            }
        }

        /// <summary>
        /// Sends a message via the named pipe server.
        /// </summary>
        /// <param name="messageToBeSent">The message.</param>
        public void Send(string messageToBeSent, string pipeName)
        {
            try
            {
                // Trailing NUL characters are trimmed before UTF-8 encoding, matching the trim
                // applied to received text.
                // Elsewhere than on Windows a pipe has no message mode, so a NUL ends each message.
                var buf = Encoding.UTF8.GetBytes(messageToBeSent.TrimEnd('\0') + (OperatingSystem.IsWindows() ? "" : "\0"));
                if (PipeServer?.IsConnected ?? false)
                {
                    PipeServer.BeginWrite(buf, 0, buf.Length, AsyncWriteCallback, PipeServer);
                }
                else
                {
                    // When this stream is not connected, the message is not written and a new
                    // sibling listener is started instead.
                    StartNewServerStream();
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Pipe Server | Error sending on pipe: {PipeName}", pipeName);
            }
        }

        protected virtual NamedPipeServerStream CreateServerStream(string pipeName)
        {
            // -1 allows as many server instances on this name as the system permits, which the
            // one-sibling-per-connection scheme needs. Message mode keeps each write distinct, so
            // IsMessageComplete marks where a request ends.
            return new NamedPipeServerStream(pipeName, PipeDirection.InOut, -1,
                OperatingSystem.IsWindows() ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        /// <summary>
        /// Virtual so a subclass can replace request handling; the base returns null when there is
        /// no handler, which sends no reply.
        /// </summary>
        protected virtual string OnMessageReceived(string message)
        {
            return _messageHandler?.Invoke(message);
        }

        protected virtual void StartNewServerStream()
        {
            if (_messageHandler == null)
            {
                Log.LogWarning("Pipe Server | Cannot start sibling on {PipeName}: no message handler.", PipeName);
                return;
            }

            // The sibling gets the same handler and registry, so every listener on the pipe
            // behaves the same.
            var newService = new IPCCommunicationService(_messageHandler, _instanceRegistry);
            _instanceRegistry?.Add(newService);
            newService.StartCommunicationServer(PipeName);
        }

        private void WaitForConnectionCallBack(IAsyncResult result)
        {
            try
            {
                // Checked twice: the outer test skips the lock once stopping has begun, and the
                // inner one catches a stop that began while waiting for the lock.
                if (!_isStopping)
                {
                    lock (_lockingObject)
                    {
                        if (!_isStopping)
                        {
                            PipeServer.EndWaitForConnection(result);
                            Log.LogInformation("Pipe Server | Connection established on pipe: {PipeName}", PipeName);
                            // Starts the read loop off the callback thread, so the callback can go
                            // on to start the sibling listener.
                            Task.Factory.StartNew(() =>
                            {
                                StartPolling(new MessageInfo());
                            });
                            // This stream now belongs to the connected client, so without a
                            // sibling no further client could connect on this pipe name.
                            StartNewServerStream();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Pipe Server | Error in WaitForConnectionCallBack on pipe: {PipeName}", PipeName);
            }
        }

        /// <summary>
        /// Starts reading the data from stream in a asynchronous way.
        /// </summary>
        /// <param name="info">The information.</param>
        private void StartPolling(MessageInfo info)
        {
            try
            {
                // Reads at most 1024 bytes, the size of MessageInfo.Buffer, so longer messages
                // arrive over several reads.
                PipeServer.BeginRead(info.Buffer, 0, 1024, EndReadCallBack, info);
            }
            catch (Exception e)
            {
                Log.LogError(e, "Pipe Server | Error starting poll on pipe: {PipeName}", PipeName);
            }
        }

        private void EndReadCallBack(IAsyncResult result)
        {
            // A fresh MessageInfo is used for the next read unless the current message is still
            // incomplete, so finished text never carries into the next message.
            var readInfo = new MessageInfo();

            try
            {
                var bytes = PipeServer.EndRead(result);
                // Zero bytes means the client closed its end; polling then stops and this
                // instance's stream is closed, while the sibling listener serves the next client.
                if (bytes > 0)
                {
                    var opResult = (MessageInfo)result.AsyncState;
                    // Example: a 2500-byte message arrives as reads of 1024, 1024 and 452 bytes,
                    // each appended here, and IsMessageComplete is true only after the last.
                    var isMessageComplete = OperatingSystem.IsWindows() ? PipeServer.IsMessageComplete : opResult.Buffer[bytes - 1] == 0;
                    var chars = new char[Encoding.UTF8.GetMaxCharCount(bytes)];
                    var charCount = opResult.Decoder.GetChars(opResult.Buffer, 0, bytes, chars, 0, isMessageComplete);
                    opResult.StringBuilder.Append(chars, 0, charCount);
                    if (!isMessageComplete)
                    {
                        readInfo = opResult;
                    }
                    else
                    {
                        var message = opResult.StringBuilder.ToString().TrimEnd('\0');
                        var replyMessage = OnMessageReceived(message);
                        if (!string.IsNullOrEmpty(replyMessage))
                        {
                            // The reply goes out on this instance's stream, which is connected to
                            // the client that sent the request.
                            Send(replyMessage, PipeName);
                        }
                    }

                    StartPolling(readInfo);
                }
                else
                {
                    StopCommunicationServer(PipeName);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Pipe Server | Error in EndReadCallBack on pipe: {PipeName}", PipeName);
                // After an error the loop goes on with a fresh MessageInfo, so any partly read
                // message is dropped.
                StartPolling(readInfo);
            }
        }

        private void AsyncWriteCallback(IAsyncResult iar)
        {
            try
            {
                var pipeStream = (NamedPipeServerStream)iar.AsyncState;
                pipeStream.EndWrite(iar);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Pipe Server | Error in AsyncWriteCallback on pipe: {PipeName}", PipeName);
            }
        }

        /// <summary>
        /// State for one incoming message: the chunk buffer handed to each read and the text
        /// gathered so far.
        /// </summary>
        public class MessageInfo
        {
            public readonly byte[] Buffer = new byte[1024];
            public readonly StringBuilder StringBuilder = new StringBuilder();
            public readonly Decoder Decoder = Encoding.UTF8.GetDecoder();
        }
    }
}
