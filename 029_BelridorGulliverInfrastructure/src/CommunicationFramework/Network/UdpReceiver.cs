/*
 * Receives UDP datagrams on one port in a background task, can join a multicast group, and passes
 * each accepted datagram to the registered byte-array handlers as a pair of the configured system
 * id and a copy of the payload. Start launches the receive loop. Datagrams from this host, and
 * datagrams that fail the magic-number check, are dropped. For every other datagram, the sending
 * processor's address is recorded in the topology before dispatch. The canAbort event is reset
 * while a datagram is processed, so Dispose can set IsAbort, wait for that event, close the
 * client, and then poll for up to fifteen seconds until the port is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// One object acts as receiver, dispatcher and reactor observer, so the receive task, Dispose
    /// and the reactor's dispose callback all share the same client, handler list and abort state.
    /// </summary>
    [BelridorLogging]
    public class UdpReceiver : ISystemMessageReceiver, IByteArraySystemMessageDispatcher, IDisposable, IReactorObserver
    {
        /// <summary>
        /// Guards isAbort so that the value Dispose writes is seen by the receive loop, which runs
        /// on another thread.
        /// </summary>
        private readonly object abortLock = new object();
        /// <summary>
        /// Starts signaled, so Dispose does not block when Start was never called or no datagram
        /// has arrived yet.
        /// </summary>
        private readonly ManualResetEvent canAbort = new ManualResetEvent(true);
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// One of the three addresses FromSameHost treats as this host. Datagrams from it are
        /// counted and dropped.
        /// </summary>
        private IPAddress addressToIgnore;
        private IPAddress addressToJoin;
        private IPAddress localAddress;
        private List<IByteArraySystemMessageHandler> handlers;
        /// <summary>
        /// Guards handlers between the receive task, which dispatches, and callers of AddHandler
        /// and RemoveHandler.
        /// </summary>
        private object handlersLock;
        private int portNumber;
        private bool isAbort;
        private bool disposed;
        /// <summary>
        /// Used as the key of every dispatched pair and passed to the topology. It comes from the
        /// constructor, not from the datagram.
        /// </summary>
        private ushort systemId;
        /// <summary>
        /// Assigned inside the receive task and read by Dispose. It is still null if Start never
        /// ran or the task has not started yet.
        /// </summary>
        private UdpClient udpClient;
        private MulticastOption multicastOption;
        private IncidentCounter messageReceivedCounter;
        private IncidentCounter messageReceivedFromOurselvesCounter;
        /// <summary>
        /// Only Task.Run receives this token, so cancelling it does not interrupt a receive that is
        /// already waiting. Closing the client does that.
        /// </summary>
        private CancellationTokenSource cancelReceive;

        public UdpReceiver(IPAddress addressToIgnore, IPAddress addressToJoin, IPAddress localAddress, int port, ushort systemId)
        {
            // Reads MessageFactory.Instance and discards the result, so whatever that getter
            // initialises happens at construction rather than on the receive thread.
            _ = MessageFactory.Instance;
            this.addressToIgnore = addressToIgnore;
            this.addressToJoin = addressToJoin;
            this.systemId = systemId;
            portNumber = port;
            this.localAddress = localAddress;

            // Both counters register under the same group name. This one counts every datagram
            // taken off the socket, including dropped ones.
            messageReceivedCounter = DiagnosticDataManager.RegisterIncidentCounter(
                $"UdpReceiver on port {port}",
                $"Messages received by UdpReceiver on port {port}");

            // Counts datagrams dropped as coming from this host, plus receives that end in a
            // NullReferenceException inside EndReceive.
            messageReceivedFromOurselvesCounter = DiagnosticDataManager.RegisterIncidentCounter(
                $"UdpReceiver on port {port}",
                $"Messages received by UdpReceiver on port {port} from ourselves");

            handlers = new List<IByteArraySystemMessageHandler>();
            handlersLock = new object();
        }

        /// <summary>
        /// Every read and write takes abortLock. Dispose sets this property, and the loop's while
        /// test reads it after each datagram.
        /// </summary>
        private bool IsAbort
        {
            get
            {
                lock (abortLock)
                {
                    return isAbort;
                }
            }

            set
            {
                lock (abortLock)
                {
                    isAbort = value;
                }
            }
        }

        /// <summary>
        /// Adding a handler that Contains already finds (by its equality) does nothing, so each
        /// handler is called at most once per datagram.
        /// </summary>
        public void AddHandler(IByteArraySystemMessageHandler handler)
        {
            lock (handlersLock)
            {
                if (!handlers.Contains(handler))
                {
                    handlers.Add(handler);
                }
            }
        }

        public void AddHandler(BelridorProtocol protocol, IByteArraySystemMessageHandler handler)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removing a handler that is not registered does nothing.
        /// </summary>
        public void RemoveHandler(IByteArraySystemMessageHandler handler)
        {
            lock (handlersLock)
            {
                if (handlers.Contains(handler))
                {
                    handlers.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously, in registration order, on the receive thread, with the lock
        /// held. A handler on another thread that adds or removes a handler waits until the
        /// dispatch finishes. The same thread can re-enter the lock, but changing the list during
        /// the foreach makes the enumerator throw, and that exception ends the receive loop.
        /// </summary>
        public void DispatchMessage(KeyValuePair<ushort, byte[]> systemMessage)
        {
            lock (handlersLock)
            {
                foreach (IByteArraySystemMessageHandler p in handlers)
                {
                    p.HandleMessage(systemMessage);
                }
            }
        }

        /// <summary>
        /// Returns as soon as the receive task is scheduled. Bind, join and receive errors reach
        /// the fault continuation, not the caller.
        /// </summary>
        public void Start()
        {
            WaitForMessage();
        }

        public void Stop()
        {
            throw new NotSupportedException();
        }

        private void WaitForMessage()
        {
            try
            {
                // A new token source is created on each call. Dispose cancels and disposes
                // whichever one was created last.
                cancelReceive = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    // Binds to every interface on portNumber. The using block disposes the client
                    // however the loop ends, and this is the same field Dispose closes.
                    using (udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, portNumber)))
                    {
                        if (GulliverConfiguration.Instance.UseMulticast)
                        {
                            try
                            {
                                // Joins group addressToJoin on the interface given by
                                // localAddress. Dispose drops this same option later.
                                multicastOption = new MulticastOption(addressToJoin, localAddress);
                                udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, multicastOption);
                                // Datagrams this host sends to the group are not looped back here.
                                // FromSameHost filters what still arrives from the host's own
                                // addresses.
                                udpClient.Client.MulticastLoopback = false;
                            }
                            catch (SocketException socketException)
                            {
                                // This exception may be reported when the process is run in the debugger on VISTA, but usually it is fine
                                if (socketException.SocketErrorCode == SocketError.AddressNotAvailable)
                                {
                                    // The join fails because an address is not available on this
                                    // machine, so both addresses are logged for diagnosis.
                                    Log.LogInformation(
                                        "DB Processor Address: {AddressToJoin}, Local Address: {LocalAddress}",
                                        addressToJoin,
                                        localAddress);
                                }
                                else
                                {
                                    if (socketException.SocketErrorCode == SocketError.AddressAlreadyInUse)
                                    {
                                        try
                                        {
                                            // Looks up the process that owns the port through
                                            // netstat. A result of 0 means no owner was found, so
                                            // nothing is logged.
                                            var getBusyProcess = GetProcessIDForUDPPort(portNumber);
                                            if (getBusyProcess != 0)
                                                Log.LogInformation("Port already in use by process : {Process}", Process.GetProcessById(getBusyProcess));
                                        }
                                        catch (Exception e)
                                        {
                                            Log.LogError(e, "Exception while getting the process for UDP port.");
                                        }
                                    }
                                }
                                // Every join failure is rethrown after logging. The task faults,
                                // the continuation reports it, and no datagram is ever received.
                                throw;
                            }
                        }

                        try
                        {
                            do
                            {
                                // Reset on each iteration, so a failed receive never carries over
                                // the previous datagram's endpoint or payload.
                                IPEndPoint ep = null;
                                byte[] bytes = null;

                                try
                                {
                                    UdpReceiveResult receivedResults = await udpClient.ReceiveAsync().ConfigureAwait(false);
                                    ep = receivedResults.RemoteEndPoint;
                                    // The handlers get an array sized exactly to the datagram. For
                                    // example, a 48-byte datagram gives bytes.Length 48.
                                    bytes = new byte[receivedResults.Buffer.Length];
                                    Array.Copy(receivedResults.Buffer, bytes, receivedResults.Buffer.Length);
                                    messageReceivedCounter++;
                                }
                                catch (ObjectDisposedException)
                                {
                                    // Raised when Dispose closes the client during a receive. The
                                    // continue goes to the while test, which ends the loop once
                                    // IsAbort is set.
                                    canAbort.Set();
                                    continue;
                                }
                                catch (NullReferenceException nullRef)
                                {
                                    // Only a NullReferenceException raised in EndReceive counts as
                                    // a dropped receive. It is reported at Information severity
                                    // and counted, and any other NullReferenceException goes to
                                    // the outer catch.
                                    if (nullRef.TargetSite.Name == "EndReceive")
                                    {
                                        // See bug 15193 for details
                                        ExceptionProcessor.ProcessException(nullRef, ExceptionSeverity.Information);
                                        canAbort.Set();
                                        messageReceivedFromOurselvesCounter++;
                                        continue;
                                    }
                                    else
                                        throw;
                                }

                                // Marks a datagram as in progress so that Dispose waits for it.
                                // Each branch below sets the event again.
                                canAbort.Reset();

                                // We don't want to process events coming from ourselves

                                if (FromSameHost(ep))
                                {
                                    // Dropped without dispatch. It only increases the
                                    // from-ourselves counter.
                                    canAbort.Set();
                                    messageReceivedFromOurselvesCounter++;
                                }
                                else if (!NetworkMessage.MessageStartsWithValidMagicNumber(bytes))
                                {
                                    // Something is wrong.  Drop this message, but note we
                                    // don't throw an exception because of a hacker having access
                                    // to the network
                                    canAbort.Set();
                                }
                                else
                                {
                                    // The top three bits of byte 3 select the header version. For
                                    // example, 0x47 & 0xE0 gives 0x40. Each version carries the
                                    // processor id byte at a different offset (4, 5 or 6). If no
                                    // version matches, no address is recorded, but the datagram is
                                    // still dispatched.
                                    switch ((CommunicationManager.VersionNumber)(bytes[3] & 0xE0))
                                    {
                                            case CommunicationManager.VersionNumber.Version1:
                                                CommunicationManager.Instance.Topology.SetProcessorIPAddress(bytes[4],
                                                                                                             systemId,
                                                                                                             ep.Address);
                                                break;
                                            case CommunicationManager.VersionNumber.Version2:
                                                CommunicationManager.Instance.Topology.SetProcessorIPAddress(bytes[5],
                                                                                                             systemId,
                                                                                                             ep.Address);
                                                break;
                                            case CommunicationManager.VersionNumber.Version3:
                                            {
                                                CommunicationManager.Instance.Topology.SetProcessorIPAddress(bytes[6],
                                                    systemId,
                                                    ep.Address);
                                                    break;
                                            }
                                    }

                                    // The dispatch runs under handlersLock on this task, so the
                                    // next receive starts only after every handler has returned.
                                    DispatchMessage(new KeyValuePair<ushort, byte[]>(systemId, bytes));
                                    canAbort.Set();
                                }
                            }
                            // If we are about to be disposed, we get out now
                            while (!IsAbort);
                        }
                        catch (SocketException socketException)
                        {
                            // Interrupted is treated as a normal stop and ends the loop quietly.
                            // Any other socket error faults the task.
                            if (socketException.SocketErrorCode != SocketError.Interrupted)
                            {
                                throw;
                            }
                        }
                        catch (OutOfMemoryException)
                        {
                            // Rethrown so that the general catch below does not report and swallow
                            // these exceptions.
                            throw;
                        }
                        catch (StackOverflowException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            // Any other exception, including one from a handler or a topology
                            // call, is reported as non-critical and ends the loop for good. The
                            // client is then disposed and receiving does not restart.
                            ExceptionProcessor.ProcessException(e, ExceptionSeverity.NonCritical);
                        }
                        finally
                        {
                            // Leaves the event set when the loop exits through an exception, so
                            // Dispose's WaitOne cannot block.
                            canAbort.Set();
                        }
                    }
                }, cancelReceive.Token).ContinueWith(
                    t => ExceptionProcessor.ProcessException(t.Exception, ExceptionSeverity.NonCritical),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (TaskCanceledException taskEx)
            {
                ExceptionProcessor.ProcessException(taskEx, ExceptionSeverity.NonCritical);
            }
        }

        /// <summary>
        /// True while any UDP listener on the machine uses portNumber, on any local address and in
        /// any process, not only this one.
        /// </summary>
        private bool IsPortActive()
        {
            IPEndPoint[] endPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners();
            bool isPortActive = false;
            foreach (IPEndPoint endPointBuffer in endPoints)
            {
                if (endPointBuffer.Port == portNumber)
                {
                    isPortActive = true;
                    break;
                }
            }
            return isPortActive;
        }

        /// <summary>
        /// Compares the sender's address by value with IPv4 loopback, addressToIgnore and
        /// localAddress. A datagram from any of them counts as coming from this host.
        /// </summary>
        private bool FromSameHost(IPEndPoint endpoint)
        {
            if (endpoint.Address.Equals(IPAddress.Loopback))
            {
                return true;
            }

            if (endpoint.Address.Equals(addressToIgnore))
            {
                return true;
            }

            if (endpoint.Address.Equals(localAddress))
            {
                return true;
            }

            return false;
        }

        private static void CrossValidations(MessageHeader header, IPEndPoint endPoint)
        {
            // Check for validity of message
            if (header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.Normal &&
                header.MessageType != CommunicationManager.MessageType.Unknown &&
                header.MessageType != CommunicationManager.MessageType.Event)
            {
                throw new NetworkException(
                    (I18NStringKey)856);
            }

            if (header.Attempt == CommunicationManager.MessageAttempt.Resend &&
                header.MessageType != CommunicationManager.MessageType.Unknown &&
                header.MessageType != CommunicationManager.MessageType.Event)
            {
                throw new NetworkException(
                    (I18NStringKey)857);
            }
        }

        /// <summary>
        /// Method used to validate if the message was sent to this processor or to every processor. If it is any other
        /// processor then the message gets dropped
        /// </summary>
        /// <param name="header">Header to validate</param>
        /// <returns>True if the message is for me, and false if otherwise</returns>
        private static bool ValidateDelivery(MessageHeader header)
        {
            if (header.ReceiverId == CommunicationManager.Instance.Topology.LocalProcessorId || header.ReceiverId == 255)
            {
                return true;
            }

            return false;
        }

        private static bool ValidateLocalAddress(IPAddress ipAddress)
        {
            if (IPAddress.Any.Equals(ipAddress))
            {
                return true;
            }
            else
            {
                NetworkInterface[] netInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface adapter in netInterfaces)
                {
                    foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (unicast.Address.Equals(ipAddress))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private static IPAddress GetFirstIPAddressForInterfaceIndex(int interfaceIndex)
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in interfaces)
            {
                IPInterfaceProperties ipInterfaceProperties = adapter.GetIPProperties();
                IPv4InterfaceProperties properties = ipInterfaceProperties.GetIPv4Properties();
                if (properties != null &&
                    properties.Index == interfaceIndex)
                {
                    return ipInterfaceProperties.UnicastAddresses[0].Address;
                }
            }

            return IPAddress.Any;
        }

        private static int GetProcessIDForUDPPort(int port)
        {
            int result = 0;
            try
            {
                using (Process process = new Process())
                {
                    var ps = new ProcessStartInfo();
                    ps.Arguments = "-a -n -o";
                    ps.FileName = "netstat.exe";
                    ps.RedirectStandardOutput = true;
                    ps.RedirectStandardInput = true;
                    ps.RedirectStandardError = true;
                    ps.UseShellExecute = false;
                    ps.CreateNoWindow = true;
                    ps.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo = ps;
                    process.Start();

                    StreamReader stdOutput = process.StandardOutput;
                    StreamReader stdError = process.StandardError;

                    // Both streams are read to the end before parsing, and stderr is appended, so
                    // the whole output is scanned.
                    string netStatContent = stdOutput.ReadToEnd() + stdError.ReadToEnd();
                    string[] netStatRows = Regex.Split(netStatContent, "\r\n");

                    foreach (string netStatRow in netStatRows)
                    {
                        string[] tokens = Regex.Split(netStatRow, @"\s+");
                        // Only five-token rows with UDP in the second token are considered. Rows
                        // with other shapes are skipped.
                        if (tokens.Length == 5 && tokens[1].Equals("UDP"))
                        {
                            string localAddress = Convert.ToString(tokens[2]);
                            // The port is taken after the last colon, so "[::]:5000" also gives
                            // 5000.
                            int _port = Convert.ToInt32(localAddress.Substring(localAddress.LastIndexOf(':') + 1));
                            if (port == _port)
                            {
                                result = Convert.ToInt32(tokens[4]);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as netstat failing to start or a token that is not a number,
                // is logged, and 0 is returned.
                Log.LogError(ex);
            }
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // IsAbort is set first, so the loop stops at its next while test. WaitOne then
                    // blocks until any datagram in dispatch has finished.
                    IsAbort = true;
                    canAbort.WaitOne();

                    if (cancelReceive != null)
                    {
                        // Only stops the task if it has not started yet. A receive that is already
                        // waiting ends when the client is closed below.
                        cancelReceive.Cancel();
                    }

                    try
                    {
                        // Drops the group while the socket is still open. A failure here is
                        // reported at Information severity and does not stop the close.
                        if (GulliverConfiguration.Instance.UseMulticast && udpClient != null && udpClient.Client != null)
                        {
                            udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, multicastOption);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Information);
                    }
                    finally
                    {
                        if (udpClient != null)
                        {
                            // Closing the client ends the pending receive, which the loop handles
                            // through its exception catches.
                            udpClient.Close();
                        }

                        // Waiting for port to close
                        // Specify timeout = 15 seconds. After 15 seconds has passed, abort Dispose().

                        DateTime startWait = DateTime.Now;
                        // Checks about once a second for up to 15 seconds. For example, if the
                        // port frees after 3 seconds, the wait ends after about 3 sleeps.
                        while (IsPortActive() && ((DateTime.Now.Subtract(startWait)) < TimeSpan.FromSeconds(15)))
                        {
                            Thread.Sleep(1000);
                        }

                        // The port is still in use after the wait. This is only logged, and
                        // Dispose goes on.
                        if (IsPortActive())
                        {
                            Log.LogInformation(
                                "Unable to close port {PortNumber}, please close application and try again.",
                                portNumber);
                        }
                    }

                    // Empties the handler list, so no further dispatch reaches the handlers that
                    // were registered.
                    handlers.Clear();
                    if (cancelReceive != null)
                    {
                        cancelReceive.Dispose();
                    }
                }
            }

            // Set on every call, so any later Dispose skips all cleanup.
            this.disposed = true;
        }

        /// <summary>
        /// The reactor's tear-down goes through the same Dispose, so if both the reactor and an
        /// owner dispose, the second call does nothing.
        /// </summary>
        public void HandleReactorDispose()
        {
            Dispose();
        }

        private static ILogger<UdpReceiver> Log => BelridorLogging<UdpReceiver>.Log;
    }
}
