/*
 * Hands out one sender, one receiver and one IPL client per processor endpoint from a single
 * shared manager, creating each on first request and keeping them in dictionaries keyed by
 * endpoint. Work on an endpoint runs under a lock object taken per IP address from TCPLockerMap,
 * so endpoints that share an address also share a lock. An IPL client is tried first over TLS on
 * the configured secure port, where the processor's certificate must match a stored thumbprint,
 * and falls back to a plain connection only when the socket itself cannot connect. Reconnect
 * replaces a dead client while a reset event holds back further ReconnectAsync calls, and Reset
 * tears everything down so the next Instance call starts over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.NetworkFramework;
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// Overall class responsible for handling all the client side network connectivity and data exchange.
    /// Define all the tcp client API interface too.
    /// </summary>
    [BelridorLogging]
    public class TCPClientManager : IProcessorToSystemMapObserver
    {
        /// <summary>
        /// The single shared manager; it is set lazily by Instance and set back to null by Reset.
        /// </summary>
        private static TCPClientManager manager;
        /// <summary>
        /// Holds only clients that were stored after connecting, or plain clients; a secure attempt
        /// that did not connect is never added here.
        /// </summary>
        private readonly Dictionary<IPEndPoint, IplClient> iplClientToEndPointMap = new Dictionary<IPEndPoint, IplClient>();
        private Dictionary<IPEndPoint, ITcpSender> tcpSenderToEndPointMap = new Dictionary<IPEndPoint, ITcpSender>();
        private Dictionary<IPEndPoint, ITcpReceiver> tcpReceiverToEndPointMap = new Dictionary<IPEndPoint, ITcpReceiver>();
        /// <summary>
        /// Maps a system ID to the endpoint of its most recent receiver, so GetTCPReceiver can
        /// dispose the old receiver when a system moves to a new endpoint, and VerifyIPLConnection
        /// can look a system ID up by address.
        /// </summary>
        private Dictionary<ushort, IPEndPoint> systemIDToIPEndpointMap = new Dictionary<ushort, IPEndPoint>();
        /// <summary>
        /// Starts signaled; Reconnect resets it while it builds a new client, and ReconnectAsync
        /// waits on it, so new reconnect threads are not started during that window.
        /// </summary>
        private ManualResetEvent reconnecting = new ManualResetEvent(true);
        /// <summary>
        /// Lock objects are keyed by IP address only, so the port plays no part in which lock an
        /// endpoint gets.
        /// </summary>
        private TCPLockerMap tcpClientIPEndPointLock = new TCPLockerMap();
        private static readonly object instanceLocker = new object();
        internal ManualResetEvent ReconnectionEvent { get { return reconnecting; } }
        // This list is maintained to avoid multiple analytics events in case of a disconnection/reconnection
        private readonly List<IPEndPoint> iPEndPointConnectionLogged = new List<IPEndPoint>();
        /// <summary>
        /// Taken with Wait and released with Release around IPL client creation in GetIPLClient;
        /// the release sits in a finally block so a throwing connection attempt still frees the
        /// address.
        /// </summary>
        private readonly LockProvider<IPAddress> ipAddressLockProvider = new LockProvider<IPAddress>();
        private const string Event_CreatedSecureIPLConnection = "Created Secure IPL Connection";
        private const string Event_CreatedUnsecureIPLConnection = "Created Unsecure IPL Connection";
        private const string Event_IPLConnectionError = "IPL Connection Error Event";
        private const string EventParameter_OperationId = "Operation Id";

        /// <summary>
        /// Raised with the old receiver as sender just before GetTCPReceiver disposes it, so
        /// subscribers can detach while it is still usable.
        /// </summary>
        public event EventHandler TcpReceiverDisposeHandler;
        /// <summary>
        /// Receives an event name and an optional parameter dictionary; connection events pass null
        /// parameters, error events pass the operation ID.
        /// </summary>
        public event Action<string, Dictionary<string, string>> LogAnalyticEvent;
        private static ILogger<TCPClientManager> Log => BelridorLogging<TCPClientManager>.Log;

        /// <summary>
        /// Creates the manager under instanceLocker on first use and registers it with
        /// ProcessorToSystemMap so it gets address-change callbacks; after Reset the next call
        /// builds and registers a fresh instance.
        /// </summary>
        public static TCPClientManager Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (manager == null)
                    {
                        manager = new TCPClientManager();
                        ProcessorToSystemMap.Instance.AddObserver(manager);
                    }
                }
                return manager;
            }
        }

        private TCPClientManager()
        {
        }

        /// <summary>
        /// Every endpoint with the same address maps to the same object, so locking here serializes
        /// all work on one processor address.
        /// </summary>
        private object GetLockForIPEndPoint(IPEndPoint point)
        {
            return tcpClientIPEndPointLock.GetLock(point.Address);
        }

        /// <summary>
        /// Returns the existing sender for the endpoint or creates one; systemId is used only when
        /// a new sender is made.
        /// </summary>
        public ITcpSender GetTCPSender(IPEndPoint point, uint systemId)
        {
            ITcpSender tcpSender;
            lock (GetLockForIPEndPoint(point))
            {
                if (!tcpSenderToEndPointMap.TryGetValue(point, out tcpSender))  // if IPEndPoint doesn't exist then create a new TCPSender For it.
                {
                    tcpSender = new TcpSender(point, systemId);
                    tcpSenderToEndPointMap.Add(point, tcpSender);
                    // A receiver that already exists for this endpoint is started when its sender
                    // is first created.
                    if (tcpReceiverToEndPointMap.TryGetValue(point, out ITcpReceiver tcpReceiver))
                    {
                        tcpReceiver.Start();
                    }
                }
            }
            return tcpSender;
        }

        /// <summary>
        /// Reuses a connected client, replaces a disconnected one, and creates one when none is
        /// stored; the result can be null on cancellation or an unconnected, unstored client when a
        /// secure attempt fails without a socket error.
        /// </summary>
        internal IplClient GetIPLClient(IPEndPoint point, uint systemId, TlsCertificateValidationCallback certificateValidationCallback, CancellationToken cancellationToken = default)
        {
            // An already cancelled request returns null before any lock is taken.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            IplClient client;
            lock (GetLockForIPEndPoint(point))
            {
                try
                {
                    // The address lock is held on top of the endpoint lock for the whole lookup
                    // and creation step.
                    ipAddressLockProvider.Wait(point.Address);

                    if (!iplClientToEndPointMap.TryGetValue(point, out client))//if IPLclient for the IPEndPoint doesn't exist then create the IPLClien and add it to the list
                    {
                        client = GetNewIPLClient(point, systemId, certificateValidationCallback, cancellationToken);
                    }
                    else if (!client.IsConnected)
                    {
                        // Discard disposes and removes both the sender and the IPL client for this
                        // endpoint, so the new client's Add into the map cannot hit a duplicate
                        // key; the receiver is kept.
                        Discard(point, false);
                        client = GetNewIPLClient(point, systemId, certificateValidationCallback, cancellationToken);
                    }

                }
                finally
                {
                    ipAddressLockProvider.Release(point.Address);
                }
            }
            return client;
        }

        /// <summary>
        /// Callers must hold the endpoint lock and have no client stored for the endpoint, since
        /// Add throws ArgumentException on a duplicate key.
        /// </summary>
        private IplClient GetNewIPLClient(IPEndPoint point, uint systemId, TlsCertificateValidationCallback certificateValidationCallback, CancellationToken cancellationToken)
        {
            IplClient client = null;
            // With the flag off, client stays null and the code goes straight to the plain
            // connection below.
            if (FeatureFlagType.EnableSecureIPL.IsFeatureFlagEnabled())
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                // The certificate for the subsystem is passed to the secure client, and the secure
                // port comes from configuration rather than from the endpoint.
                X509Certificate2 subsystemCertificate = ProcessorToSystemMap.Instance.GetSubsystemCertificateForSystemAddress(systemId);
                client = new IplClient(point.Address, GulliverConfiguration.Instance.SecureIPLConnectionPort, subsystemCertificate, certificateValidationCallback, cancellationToken);
            }
            // Only a socket connection error or a disabled flag leads to the plain fallback; any
            // other secure failure lands in the last branch and is returned without trying plain.
            if (client == null || client.SSLConnectionStatus == SSLConnectionStatusTypes.SocketConnectionError)
            {
                // Throws OperationCanceledException here instead of returning null, unlike the
                // earlier cancellation checks.
                cancellationToken.ThrowIfCancellationRequested();
                client = new IplClient(point.Address, point.Port, cancellationToken);
                Log.LogInformation("Unsecure IPL connection made for processor with IP address: {IpAddress}", point.Address);
                // The plain client is stored without checking IsConnected, so a plain client that
                // failed to connect is still mapped and will be replaced by the next GetIPLClient
                // call.
                iplClientToEndPointMap.Add(point, client);
                LogAnalyticIfNotAlready(Event_CreatedUnsecureIPLConnection, point);
            }
            else if (client.IsConnected)
            {
                Log.LogInformation("Secure IPL connection made for processor with IP address: {IpAddress}", point.Address);
                iplClientToEndPointMap.Add(point, client);
                LogAnalyticIfNotAlready(Event_CreatedSecureIPLConnection, point);
            }
            else
            {
                Log.LogInformation("Secure IPL connection not made for processor with IP address: {IpAddress}", point.Address);
            }
            return client;
        }

        /// <summary>
        /// Method should only be called during Reconnection to create a fresh connection any connected client will be discarded first.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="systemId"></param>
        private void GetNewConnectedClient(IPEndPoint point, ushort systemId)
        {
            // The lock is reentrant, so the nested Discard and GetIPLClient calls that take the
            // same address lock do not block this thread.
            lock (GetLockForIPEndPoint(point))
            {
                if (iplClientToEndPointMap.TryGetValue(point, out IplClient client))
                {
                    Discard(point, false);
                }
                // After the discard no client is stored, so GetIPLClient always builds a new one
                // here, validating the certificate through the instance VerifyIPLConnection; the
                // returned client is not checked.
                GetIPLClient(point, systemId, VerifyIPLConnection);
            }
        }
        /// <summary>
        /// Returns the receiver for the endpoint or creates one; a system ID keeps at most one
        /// receiver across endpoints.
        /// </summary>
        public ITcpReceiver GetTCPReceiver(IPEndPoint point, ushort systemId)
        {
            ITcpReceiver tcpReceiver;
            lock (GetLockForIPEndPoint(point))
            {
                if (!tcpReceiverToEndPointMap.TryGetValue(point, out tcpReceiver))  // if IPEndPoint doesn't exist then create a new TCPReceiver For it.
                {
                    tcpReceiver = new TcpReceiver(point, systemId);
                    // When the system was last seen at another endpoint, its old receiver is
                    // announced, disposed and removed; only the new endpoint's address lock is
                    // held for this.
                    if (systemIDToIPEndpointMap.ContainsKey(systemId))
                    {
                        IPEndPoint oldIPEndpoint = systemIDToIPEndpointMap[systemId];
                        if (tcpReceiverToEndPointMap.TryGetValue(oldIPEndpoint, out ITcpReceiver oldTcpReceiver))
                        {
                            RaiseTcpReceiverDisposeEvent(oldTcpReceiver);
                            oldTcpReceiver.Dispose();
                            tcpReceiverToEndPointMap.Remove(oldIPEndpoint);
                        }
                    }
                    tcpReceiverToEndPointMap.Add(point, tcpReceiver);
                    // The indexer overwrites any earlier endpoint for this system ID instead of
                    // throwing.
                    systemIDToIPEndpointMap[systemId] = point;
                }
            }
            return tcpReceiver;
        }

        private void RaiseTcpReceiverDisposeEvent(ITcpReceiver tcpReceiver)
        {
            TcpReceiverDisposeHandler?.Invoke(tcpReceiver, EventArgs.Empty);
        }

        /// <summary>
        /// Blocks the calling thread while another Reconnect is between Reset and Set, then runs
        /// ReconnectPrivate on a named background thread and returns at once.
        /// </summary>
        internal void ReconnectAsync(IPEndPoint endPoint, Action<DisconnectionException> handleDisconnectionException, ushort systemID)
        {
            reconnecting.WaitOne();
            // ReconnectInBackGround
            ThreadFactory.StartNew(() => { ReconnectPrivate(endPoint, handleDisconnectionException, systemID); }, "Reconnection Thread for IPEndPoint = " + endPoint, true);
        }

        /// <summary>
        /// Logs the analytics when the function is called for the first time with the given IP address
        /// </summary>
        private void LogAnalyticIfNotAlready(string eventName, IPEndPoint point)
        {
            // IPEndPoint compares by address and port, so each endpoint produces one analytics
            // event until Reset clears the list, whether its first connection was secure or plain.
            if (!iPEndPointConnectionLogged.Contains(point))
            {
                LogAnalyticEvent?.Invoke(eventName, null);
                iPEndPointConnectionLogged.Add(point);
            }
        }

        /// <summary>
        /// Raises the error event with the operation ID as its only parameter; the endpoint list is
        /// not consulted, so every call produces an event.
        /// </summary>
        internal void LogErrorAnalytics(string operationId)
        {
            LogAnalyticEvent?.Invoke(Event_IPLConnectionError, new Dictionary<string, string>
            {
                { EventParameter_OperationId, operationId }
            });
        }

        /// <summary>
        /// Only DisconnectionException goes to the caller's handler; any other exception is left
        /// unhandled on the background thread.
        /// </summary>
        private void ReconnectPrivate(IPEndPoint endPoint, Action<DisconnectionException> handleDisconnectionException, ushort systemID)
        {
            try
            {
                Reconnect(endPoint, systemID);
            }
            catch (DisconnectionException ex)
            {
                handleDisconnectionException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the IPL client for the endpoint when none is connected, holding the receiver in
        /// reconnect mode meanwhile and starting it afterwards.
        /// </summary>
        public void Reconnect(IPEndPoint endPoint, ushort systemID)
        {
            ITcpReceiver tcpReceiver = null;
            lock (GetLockForIPEndPoint(endPoint))
            {
                try
                {
                    // Reset before the connected check, so ReconnectAsync callers wait even when
                    // this call ends up returning early; the finally block signals it again.
                    reconnecting.Reset();
                    iplClientToEndPointMap.TryGetValue(endPoint, out IplClient iplClient);
                    // A connected client means nothing needs doing; tcpReceiver is still null, so
                    // the finally block only sets the event.
                    if (iplClient != null && iplClient.IsConnected)
                    {
                        return;
                    }
                    // Gets or creates the receiver first so it can be told a reconnect is under
                    // way before the old client is discarded.
                    tcpReceiver = this.GetTCPReceiver(endPoint, systemID);
                    tcpReceiver.BeginReconnect();
                    GetNewConnectedClient(endPoint, systemID);
                    // The event is signaled as soon as the new client exists, before the receiver
                    // is started.
                    reconnecting.Set();
                    tcpReceiver.EndReconnect();
                    tcpReceiver.Start();
                }
                finally
                {
                    // Runs on both success and failure, so a throwing client creation still lets
                    // waiting ReconnectAsync callers through and takes the receiver out of
                    // reconnect mode.
                    reconnecting.Set();
                    tcpReceiver?.EndReconnect();
                }
            }
        }

        /// <summary>
        /// Certificate callback for reconnects, which know only the remote address; it finds the
        /// system ID by matching that address in systemIDToIPEndpointMap.
        /// </summary>
        private bool VerifyIPLConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // If no endpoint has the sender's address, FirstOrDefault yields a default pair and
            // the lookup continues with key 0.
            var systemId = systemIDToIPEndpointMap.FirstOrDefault(kvp => kvp.Value.Address == sender.RemoteIpAddress).Key;
            return VerifyIPLConnection(systemId, sender, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Accepts the connection only when a master processor certificate is stored for systemId
        /// and the received certificate's thumbprint equals it; the policy errors and chain status
        /// are logged but do not change the result.
        /// </summary>
        internal static bool VerifyIPLConnection(uint systemId, TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            bool certificateValidated = false;
            Log.LogInformation("Verifying processor ({RemoteIpAddress})'s certificate for IPL connection.", sender.RemoteIpAddress);
            Log.LogInformation("SSL Policy Errors: {SslPolicyErrors}", sslPolicyErrors.ToString());
            Log.LogInformation("X509Chain Status: {ChainStatus}", string.Join(", ", chain.ChainStatus.Select(status => status.Status.ToString())));
            if (certificate != null)
            {
                Log.LogInformation("Certificate received from Processor: {RemoteIpAddress} in IPL handshaking: {Certificate}", sender.RemoteIpAddress, certificate.ToString(true));
                X509Certificate2 processorCertificate = ProcessorToSystemMap.Instance.GetMasterProcessorCertificateForSystemAddress(systemId);
                // A certificate that is not an X509Certificate2 fails the pattern match and is
                // rejected even if it would match.
                if (processorCertificate != null && certificate is X509Certificate2 certificate2 && certificate2.Thumbprint == processorCertificate.Thumbprint)
                {
                    certificateValidated = true;
                    Log.LogInformation("IPL Connection verified successfully for processor: {RemoteIpAddress}", sender.RemoteIpAddress);
                }
                else
                {
                    Log.LogInformation("IPL connection couldn't be verified for processor: {RemoteIpAddress}", sender.RemoteIpAddress);
                    if(processorCertificate == null)
                    {
                        Log.LogInformation("Processor certificate is null for system id {SystemId}.", systemId);
                    }
                    else
                    {
                        Log.LogInformation("Processor certificate for system id {SystemId}: {Certificate}", systemId, processorCertificate.ToString(true));
                    }
                }
            }
            // A null certificate from the processor leaves the result false.
            return certificateValidated;
        }

        /// <summary>
        /// Disposes every sender, receiver and IPL client, clears all maps and the logged-endpoint
        /// list, disposes the reconnect event, unregisters from ProcessorToSystemMap and empties
        /// both lock stores.
        /// </summary>
        public void Reset()
        {
            lock (instanceLocker)
            {
                foreach (KeyValuePair<IPEndPoint, ITcpSender> tcpSender in tcpSenderToEndPointMap)
                {
                    tcpSender.Value.Dispose();
                }

                foreach (KeyValuePair<IPEndPoint, ITcpReceiver> tcpReceiver in tcpReceiverToEndPointMap)
                {
                    tcpReceiver.Value.Dispose();
                }

                foreach (var client in iplClientToEndPointMap.Select(clientMap => clientMap.Value))
                {
                    client.Dispose();
                }
                tcpSenderToEndPointMap.Clear();
                tcpReceiverToEndPointMap.Clear();
                iplClientToEndPointMap.Clear();
                systemIDToIPEndpointMap.Clear();
                iPEndPointConnectionLogged.Clear();
                if (reconnecting != null)
                {
                    reconnecting.Dispose();
                }
                ProcessorToSystemMap.Instance.RemoveObserver(manager);
                tcpClientIPEndPointLock.Reset();
                ipAddressLockProvider.Reset();
                // With manager null, the next Instance call creates and registers a new manager.
                manager = null;
            }
        }

        /// <summary>
        /// Does nothing when no manager was ever created or it was already reset.
        /// </summary>
        public static void Cleanup()
        {
            if (manager != null)
            {
                manager.Reset();
            }
        }

        /// <summary>
        /// Removes and disposes the endpoint's sender and IPL client but leaves its receiver and
        /// system ID mapping in place.
        /// </summary>
        private void Discard(IPEndPoint iPEndPoint, bool isClosing)
        {
            lock (GetLockForIPEndPoint(iPEndPoint))
            {
                tcpSenderToEndPointMap.TryGetValue(iPEndPoint, out ITcpSender tcpSender);
                tcpSenderToEndPointMap.Remove(iPEndPoint);
                if (tcpSender != null)
                {
                    tcpSender.Dispose();
                }

                iplClientToEndPointMap.TryGetValue(iPEndPoint, out IplClient iplClient);
                iplClientToEndPointMap.Remove(iPEndPoint);
                if (iplClient != null)
                {
                    iplClient.Dispose();
                }

                // Only a closing discard drops the address's lock object; a later GetLock for that
                // address then returns a new object.
                if (isClosing)
                {
                    tcpClientIPEndPointLock.RemoveLock(iPEndPoint.Address);
                }
            }
        }

        /// <summary>
        /// Resolves systemId to an address through ProcessorToSystemMap, builds the endpoint from
        /// its IP address and port, and discards that endpoint with its lock removed; an unknown
        /// systemId does nothing.
        /// </summary>
        public void CloseConnection(ushort systemId)
        {
            uint? address = ProcessorToSystemMap.Instance.GetSystemIdFromItsAddress(systemId);
            if (address != null)
            {
                IPAddress ipAddress = ProcessorToSystemMap.Instance.GetTcpIpAddress(address.Value);
                int port = ProcessorToSystemMap.Instance.GetTcpPortForSystem(address.Value).Value;
                IPEndPoint ipEndPoint = new IPEndPoint(ipAddress, port);
                TCPClientManager.Instance.Discard(ipEndPoint, true);
            }
        }

        /// <summary>
        /// Moves the endpoint mapping from the old system address to the new one and updates the
        /// SystemID on that endpoint's receiver, which is cast to TcpReceiver.
        /// </summary>
        public void UpdateNewSystemAddress(ushort oldprocessorSystemAddress, ushort newprocessorSystemAddress)
        {
            if (systemIDToIPEndpointMap.ContainsKey(oldprocessorSystemAddress))
            {
                IPEndPoint oldIPEndpoint = systemIDToIPEndpointMap[oldprocessorSystemAddress];
                systemIDToIPEndpointMap.Remove(oldprocessorSystemAddress);
                ITcpReceiver tcpReceiver = null;
                if (tcpReceiverToEndPointMap.TryGetValue(oldIPEndpoint, out tcpReceiver))
                {
                    ((TcpReceiver)tcpReceiver).SystemID = newprocessorSystemAddress;
                }
                // Add throws ArgumentException if the new address is already mapped; by then the
                // old key has been removed.
                systemIDToIPEndpointMap.Add(newprocessorSystemAddress, oldIPEndpoint);
            }
        }

        public void UpdateNewProcessorAddress(uint oldprocessorAddress, uint newProcessorAddress, ushort systemAddress)
        {
        }
    }

    /// <summary>
    /// Hands out one lock object per IP address, creating it on first request; a ReaderWriterLock
    /// guards the dictionary so lookups of existing entries can run concurrently.
    /// </summary>
    public class TCPLockerMap
    {
        private Dictionary<IPAddress, object> locks = new Dictionary<IPAddress, object>();
        private ReaderWriterLock readerWriterLock = new ReaderWriterLock();
        public object GetLock(IPAddress key)
        {
            // The timeout of -1 waits without limit.
            readerWriterLock.AcquireReaderLock(-1);
            bool found = locks.TryGetValue(key, out object tcpClientLock);
            readerWriterLock.ReleaseReaderLock();
            if (!found)
            {
                readerWriterLock.AcquireWriterLock(-1);
                // Checked again under the writer lock because another thread may have added the
                // entry between releasing the reader lock and taking the writer lock.
                if (locks.TryGetValue(key, out tcpClientLock) == false)
                {
                    tcpClientLock = new object();
                    locks.Add(key, tcpClientLock);
                }
                readerWriterLock.ReleaseWriterLock();
            }
            return tcpClientLock;
        }
        public void Reset()
        {
            readerWriterLock.AcquireWriterLock(-1);
            locks.Clear();
            readerWriterLock.ReleaseWriterLock();
        }
        /// <summary>
        /// Removing a missing key does nothing.
        /// </summary>
        public void RemoveLock(IPAddress key)
        {
            readerWriterLock.AcquireWriterLock(-1);
            if (locks.ContainsKey(key))
            {
                locks.Remove(key);
            }
            readerWriterLock.ReleaseWriterLock();
        }

    }
}
