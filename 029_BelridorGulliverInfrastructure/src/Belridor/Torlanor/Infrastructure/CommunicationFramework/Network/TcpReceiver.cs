/*
 * Receives framed messages from one remote system over a shared IplClient connection obtained from
 * TCPClientManager, and hands each complete message to the handlers registered for its protocol.
 * Registering the first handler starts a single background loop. The loop appends incoming bytes
 * to an 8192-byte buffer, asks each BelridorProtocol validator whether a complete message sits at
 * the front of the buffer, cuts that message out, and shifts the remaining bytes down. Depending
 * on the exception type, the loop either asks the manager to reconnect and keeps going, or ends.
 * BeginReconnect and EndReconnect pause the loop. Dispose waits for any parse or dispatch in
 * progress to finish, then cancels the loop.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    ///<summary>
    /// A class that represents a receiver for TCP connections.
    /// This class currently only excepts messages that conform to the System interface spec
    ///</summary>
    [BelridorLogging]
    public class TcpReceiver : ITcpReceiver, IReactorObserver
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region member variables

        /// <summary>
        /// Incremented once for every message a validator accepts, whether or not any handler
        /// receives it.
        /// </summary>
        private IncidentCounter messageReceivedCounter;
        private IncidentCounter messageReceivedFromOurselvesCounter;

        /// <summary>
        /// Handlers keyed by protocol. A list can be left empty by RemoveHandler while its key
        /// stays in the dictionary.
        /// </summary>
        private Dictionary<BelridorProtocol, List<IByteArraySystemMessageHandler>> handlers;
        /// <summary>
        /// Guards the handler dictionary, the abort flag and the started flag. C# lock is
        /// re-entrant, so AddHandler can call Start while holding it.
        /// </summary>
        private object handlersLock;
        /// <summary>
        /// This event is reset while a read's bytes are being parsed and dispatched, and set
        /// otherwise. It starts signalled so that Dispose does not block when nothing has been read
        /// yet.
        /// </summary>
        private ManualResetEvent canAbort = new ManualResetEvent(true);
        private bool isAbort;
        private bool disposed;
        private ushort systemID;
        /// <summary>
        /// Only the bytes at indexes 0 to endByteIndex minus one hold data that has not been
        /// consumed yet.
        /// </summary>
        private byte[] receiveBuffer;
        /// <summary>
        /// The count of buffered, unconsumed bytes, which is also the offset where the next read
        /// writes.
        /// </summary>
        private int endByteIndex;
        /// <summary>
        /// A new source is created each time the loop starts; Dispose cancels the most recent one.
        /// </summary>
        private CancellationTokenSource cancelToken;
        /// <summary>
        /// Ensures that only one receive loop runs. It is cleared when the loop exits, so a later
        /// Start can begin a new one.
        /// </summary>
        private bool receiverStarted;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Starts signalled. While it is reset, the loop blocks before it fetches a client.
        /// </summary>
        private ManualResetEvent reconnecting = new ManualResetEvent(true);

        #endregion

        #region class internal interface

        /// <summary>
        /// Stores the endpoint and system ID and registers the diagnostic counters, whose names are
        /// built from the remote endpoint. No connection is opened until Start runs.
        /// </summary>
        internal TcpReceiver(IPEndPoint remote, ushort systemID)
        {
            this.RemoteEndPoint = remote;
            this.systemID = systemID;

            // Initialise diagnostics
            // Initialise message received diagnostic counter
            messageReceivedCounter = DiagnosticDataManager.RegisterIncidentCounter(string.Format("TcpReceiver on IPAddress {0}", RemoteEndPoint), string.Format("Messages received by TcpReceiver from system {0}", RemoteEndPoint));
            //
            // Initialise message received from ourselves diagnostic counter
            messageReceivedFromOurselvesCounter = DiagnosticDataManager.RegisterIncidentCounter(string.Format("TcpReceiver on IPAddress {0}", RemoteEndPoint), string.Format("Messages received by TcpReceiver from systemId {0} from ourselves", RemoteEndPoint));

            handlers = new Dictionary<BelridorProtocol, List<IByteArraySystemMessageHandler>>();
            handlersLock = new object();
        }

        #endregion

        #region public Members

        /// <summary>
        /// Returns the local-side of the connection
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get;
        }

        /// <summary>
        /// Returns the remote side of the connection
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            get;
            private set;
        }

        private bool IsAbort
        {
            get
            {
                lock (handlersLock)
                {
                    return this.isAbort;
                }
            }

            set
            {
                lock (handlersLock)
                {
                    this.isAbort = value;
                }
            }
        }

        /// <summary>
        /// Uniquely identifies remote system connected to this receiver
        /// </summary>
        internal ushort SystemID
        {
            get
            {
                return systemID;
            }
            set
            {
                systemID = value;
            }
        }

        /// <summary>
        /// Add a System message handler. Not supported; use the overload that takes a protocol.
        /// </summary>
        /// <param name="handler">
        ///		A System message handler.
        ///	</param>
        public void AddHandler(IByteArraySystemMessageHandler handler)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Method the client can call to add messaging handlers with version variants
        /// </summary>
        /// <param name="protocol"></param>
        /// <param name="handler"></param>
        public void AddHandler(BelridorProtocol protocol, IByteArraySystemMessageHandler handler)
        {
            // The handler list is created on first use and duplicates are ignored. Start is called
            // on every registration, but it only launches the loop the first time.
            lock (handlersLock)
            {
                if (!handlers.ContainsKey(protocol))
                {
                    handlers.Add(protocol, new List<IByteArraySystemMessageHandler>());
                }

                if (!handlers[protocol].Contains(handler))
                {
                    handlers[protocol].Add(handler);
                }
                Start();
            }
        }

        /// <summary>
        /// Removes a registered system message handler.
        /// </summary>
        /// <param name="handler">
        ///		The handler to remove.
        ///	</param>
        public void RemoveHandler(IByteArraySystemMessageHandler handler)
        {
            // The handler is removed from every protocol it was registered under. Empty lists
            // remain, which is why the receive loop also checks Count.
            lock (handlersLock)
            {
                foreach (List<IByteArraySystemMessageHandler> protocolHandlers in handlers.Values)
                {
                    if (protocolHandlers.Contains(handler))
                    {
                        protocolHandlers.Remove(handler);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a KeyedByteArray View associated with this connection. Not supported; use the overload that takes a protocol.
        ///	</summary>
        ///	<param name="systemMessage">
        ///		A System message.
        ///	</param>
        public void DispatchMessage(KeyValuePair<ushort, byte[]> systemMessage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Handles a KeyedByteArray View associated with this connection
        /// using the provided protocol
        /// </summary>
        /// <param name="systemMessage"></param>
        /// <param name="protocol"></param>
        public void DispatchMessage(KeyValuePair<ushort, byte[]> systemMessage, BelridorProtocol protocol)
        {
            // Handlers run one after another on the calling thread while the lock is held. Other
            // threads registering or removing handlers wait until every handler has returned. A
            // message for a protocol that has no entry is discarded.
            lock (handlersLock)
            {
                if (handlers.ContainsKey(protocol))
                {
                    foreach (IByteArraySystemMessageHandler handler in handlers[protocol])
                    {
                        handler.HandleMessage(systemMessage);
                    }
                }
                // else drop the message
            }
        }

        /// <summary>
        /// Call this method when you are ready to start receiving messages
        /// </summary>
        public void Start()
        {
            // The receiverStarted check makes repeated calls harmless while a loop is running.
            lock (handlersLock)
            {
                if (!receiverStarted)
                {
                    receiverStarted = true;
                    WaitForMessageAsync();
                }
            }
        }

        /// <summary>
        /// Deactivating the receiver this way is not supported.
        /// </summary>
        public void Stop()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The client can call this method to prevent tha start of a new connection while this is being called.
        /// </summary>
        public void BeginReconnect()
        {
            reconnecting.Reset();
        }

        /// <summary>
        /// The client can call this to end the block of a new connection
        /// </summary>
        public void EndReconnect()
        {
            reconnecting.Set();
        }

        private void WaitForMessageAsync()
        {
            // Runs the loop on the thread pool, so Start returns at once. Because WaitForMessage
            // is async void, exceptions that escape it are not returned to any caller.
            Task.Run(() => { WaitForMessage(); });
        }

        private async void WaitForMessage()
        {
            try
            {
                // Any message longer than 8192 bytes can never fit in this buffer, so no validator
                // can accept it.
                receiveBuffer = new byte[8192];
                endByteIndex = 0;
                cancelToken = new CancellationTokenSource();

                while (!cancelToken.IsCancellationRequested)
                {
                    try
                    {
                        // Blocks here while a reconnect is in progress. Dispose calls EndReconnect
                        // to release this wait, and the following check then exits the loop.
                        reconnecting.WaitOne();

                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // The manager supplies the shared client for this endpoint and system. It
                        // uses VerifyIPLConnection to check the server certificate and is given
                        // the loop's token.
                        IplClient iplClient = TCPClientManager.Instance.GetIPLClient(RemoteEndPoint, SystemID, VerifyIPLConnection, cancelToken.Token);

                        if (!iplClient.IsConnected)
                        {
                            // This exception is not caught by the inner handlers. It goes to the
                            // outer catch, which raises DisconnectionEvent and ends the loop.
                            throw new DisconnectionException(I18NStrings.TCPClientNotConnected);
                        }

                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Reads into the free space after the buffered bytes, so a message split
                        // across several reads is joined up in the buffer.
                        int bytesRead = await iplClient.GetStream().ReadAsync(receiveBuffer, endByteIndex, receiveBuffer.Length - endByteIndex, cancelToken.Token).ConfigureAwait(false);

                        // A read of zero bytes means the remote system closed the connection.
                        if (bytesRead == 0)
                        {
                            throw new DisconnectionException(I18NStrings.TCPClientNotConnected);
                        }

                        if (!cancelToken.IsCancellationRequested && !disposed)
                        {
                            // Marks parsing and dispatch as in progress so that Dispose waits for
                            // it. The inner finally sets it again.
                            canAbort.Reset();
                            endByteIndex += bytesRead;
                            int validMessageLength = 0;

                            // A single read can carry several messages, so extraction repeats
                            // until no validator finds a complete one.
                            do
                            {
                                // Protocols are tried in enum order against the same buffered
                                // bytes, and the first validator that returns a positive length
                                // wins. For example, with 30 bytes buffered and a validator
                                // returning 12, those 12 bytes form the message and 18 bytes
                                // remain.
                                foreach (BelridorProtocol protocol in Enum.GetValues(typeof(BelridorProtocol)))
                                {
                                    validMessageLength = protocol.GetValidator().Invoke(endByteIndex, receiveBuffer);
                                    if (validMessageLength > 0)
                                    {
                                        // Copy the full message to a new buffer
                                        var completeMessage = CopyFullMessage(validMessageLength);

                                        messageReceivedCounter++;

                                        // A message whose protocol has no handlers, or only an
                                        // empty list, has already been removed from the buffer and
                                        // is silently dropped.
                                        if (handlers.ContainsKey(protocol))
                                        {
                                            if (handlers[protocol].Count > 0)
                                            {
                                                DispatchMessage(new KeyValuePair<ushort, byte[]>(systemID, completeMessage), protocol);
                                            }
                                        }

                                        // Stops trying the other protocols. The do-while loop then
                                        // starts again from the first protocol on the remaining
                                        // bytes.
                                        break;
                                    }
                                }

                                // If the buffer is full, discard its contents and report the oversized message
                                if (endByteIndex == receiveBuffer.Length)
                                {
                                    // A full buffer that holds no complete message is discarded
                                    // whole, and the problem is reported. This branch cannot
                                    // follow a successful extraction, because extraction always
                                    // shrinks endByteIndex.
                                    endByteIndex = 0;
                                    ExceptionProcessor.ProcessException(new NetworkException(I18NStrings.MessageIsTooLarge), ExceptionSeverity.ApplicationMessageAndLog);
                                }
                            } while (validMessageLength > 0);
                        }
                    }
                    catch (System.ObjectDisposedException e)
                    {
                        // Each inner catch first discards any partially received bytes. A disposed
                        // stream ends the loop.
                        endByteIndex = 0;
                        ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessageAndLog);
                        break;
                    }
                    catch (System.InvalidOperationException e)
                    {
                        endByteIndex = 0;
                        // Asks the manager to reconnect, passing this receiver's disconnection
                        // callback. The loop then carries on and fetches a client again on its
                        // next pass.
                        TCPClientManager.Instance.ReconnectAsync(RemoteEndPoint, this.HandleDisconnectionException, systemID);
                        ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessageAndLog);
                    }
                    catch (System.OperationCanceledException e)
                    {
                        // Cancellation is only logged here; the while condition ends the loop if
                        // the token has been cancelled.
                        endByteIndex = 0;
                        ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessageAndLog);
                    }
                    catch (System.IO.IOException e)
                    {
                        endByteIndex = 0;
                        ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessageAndLog);

                        // Socket failures trigger a reconnect and the loop continues. A disposed
                        // or Win32 inner exception ends the loop. Anything else is rethrown to the
                        // outer general catch, which also ends the loop.
                        if (e.InnerException is SocketException se)
                        {
                            TCPClientManager.Instance.ReconnectAsync(RemoteEndPoint, this.HandleDisconnectionException, systemID);
                        }
                        else if (e.InnerException is ObjectDisposedException ode)
                        {
                            break;
                        }
                        else if (e.InnerException is Win32Exception we)
                        {
                            // These are typically encountered when the socket is being disconnected
                            ExceptionProcessor.ProcessException(we.Message, we, ExceptionSeverity.ApplicationMessageAndLog);
                            break;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (System.NullReferenceException e)
                    {
                        endByteIndex = 0;
                        // Dispose sets receiveBuffer to null, so a read that is still running at
                        // teardown can fail here. That case ends the loop quietly; any other null
                        // reference is rethrown to the outer catch.
                        if (cancelToken.IsCancellationRequested || receiveBuffer == null)
                        {
                            // This might occur if the receiver is being torn down while a read is still in progress
                            // This is not an error condition so just continue as normal.
                            ExceptionProcessor.ProcessException("Either cancellation was requested or receive buffer was null as main thread stopped the receiver while read asycn was still trying to use it", e, ExceptionSeverity.ApplicationMessageAndLog);
                            break;
                        }
                        else
                        {
                            // We haven't cancelled and the buffer hasn't been reset yet there was a NullReferenceException - throw it upwards to all generic application handling
                            throw;
                        }
                    }
                    finally
                    {
                        // Runs on every pass, including the break paths, so that Dispose is never
                        // left waiting.
                        canAbort.Set();
                    }
                }
            }
            catch (SocketException e)
            {
                // An Interrupted error means another thread cancelled the read. Any other socket
                // error is logged and rethrown out of the async void method.
                if (e.SocketErrorCode != SocketError.Interrupted)
                {
                    // rethrow any other socket errors
                    ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessageAndLog);
                    throw;
                }
                // if the SocketErrorCode == SocketError.Interrupted then our read was canceled by another thread and we should just ignore it.
            }
            catch (DisconnectionException e)
            {
                this.HandleDisconnectionException(e);
            }
            catch (OutOfMemoryException)
            {
                throw; // rethrow
            }
            catch (StackOverflowException)
            {
                throw; // rethrow
            }
            catch (Exception e)
            {
                // Any other exception is logged and ends the loop without being rethrown.
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.ApplicationMessage);
            }
            finally
            {
                // The flag is cleared without the lock, which lets a later Start launch a new
                // loop. canAbort is set so that a Dispose waiting on it is released.
                receiverStarted = false;
                canAbort.Set();
            }
        }

        /// <summary>
        /// A method that allows the Tcp IL to create copies of message data.
        /// </summary>
        /// <returns></returns>
        private byte[] CopyFullMessage(int msgLength)
        {
            // Copies the message from the front of the buffer, zeroes that region, then moves the
            // remaining bytes to index 0. For example, with endByteIndex 30 and msgLength 12,
            // bytes 12 to 29 move to 0 to 17 and endByteIndex becomes 18. Bytes 18 to 29 are not
            // cleared, but they lie outside the counted range.
            var completeMessage = new byte[msgLength];

            Array.Copy(receiveBuffer, completeMessage, msgLength);
            ClearBuffer(0, msgLength);

            // If there is data after this message that hasn't been validated/received yet we need to continue after where we parsed to
            if (endByteIndex > msgLength)
            {
                Array.Copy(receiveBuffer, msgLength, receiveBuffer, 0, endByteIndex - msgLength);
            }

            endByteIndex -= msgLength;

            return completeMessage;
        }

        private void ClearBuffer(int start, int length)
        {
            // Overwrites the given range with zeros copied from a freshly allocated array of the
            // same length.
            Array.Copy(new byte[length], 0, receiveBuffer, start, length);
        }

        private void HandleDisconnectionException(DisconnectionException ex)
        {
            // The exception itself is not forwarded; subscribers receive empty event args.
            DisconnectionEvent?.Invoke(this, new DisconnectionEventArgs());
        }

        private bool VerifyIPLConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The ushort system ID is widened to uint for the shared verifier in TCPClientManager.
            return TCPClientManager.VerifyIPLConnection((uint)this.SystemID, sender, certificate, chain, sslPolicyErrors);
        }
        #endregion

        #region ITcpReceiver implementation

        /// <summary>
        /// Disconnection event handler
        /// </summary>
        public event EventHandler<DisconnectionEventArgs> DisconnectionEvent;

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Standard disposable implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard disposable implementation
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag is set even when disposing is false, so a second call does
            // nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // Now we can wait for pending messages that are being sent or received
                    // before releasing the network. We must wait for this to return before
                    // cancelling the token.
                    IsAbort = true;
                    // Blocks until the receive loop finishes parsing and dispatching the current
                    // read. Dispose must not be called from a handler running on the receive loop,
                    // because canAbort is reset at that point and this wait would never return.
                    canAbort.WaitOne();

                    // If the caller is reacting to a disconnection notification or something else then we want to cancel the notification flow first
                    if (cancelToken != null)
                    {
                        cancelToken.Cancel();
                    }

                    // Releases a loop that is blocked on the reconnect gate, so that it sees the
                    // cancelled token and exits.
                    EndReconnect(); // Don't leave us hanging when tearing the receiver down...
                    // From this point, any read still in flight fails with a null reference. The
                    // loop treats that as a normal shutdown.
                    receiveBuffer = null;
                    handlers.Clear();
                    Log.LogInformation("Disposed | {TcpReceiver}", this.ToString());
                }
            }
            disposed = true;
        }

        /// <summary>
        /// String representation of this instance.
        /// </summary>
        /// <returns>
        /// Returns a string containing information about this instance.
        /// </returns>
        public override string ToString()
        {
            return ">>>>>>>>>>>>>>>>>> TCP Receiver = " + this.RemoteEndPoint?.ToString() + " | ";
        }

        #endregion

        #region IReactorObserver implementation

        /// <summary>
        /// Called on all observers when the reactor is disposed. Note that this implementation is
        /// safe for both the single- and multi-threaded reactor implementations.
        /// </summary>
        public void HandleReactorDispose()
        {
            // Only the Ipl handlers are removed; handlers for other protocols stay registered.
            // Once the key is gone, any later Ipl message is dropped.
            RemoveIPLHandlers();
        }

        private void RemoveIPLHandlers()
        {
            if (handlers.ContainsKey(BelridorProtocol.IPL))
            {
                handlers.Remove(BelridorProtocol.IPL);
            }
        }

        #endregion
    }
}
