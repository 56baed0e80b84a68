/*
 * Sends a signed network-settings request to processors by UDP multicast and decides whether a
 * valid reply came back. Each push binds a fresh UDP socket to a random free port on the local
 * address, joins the multicast group, and sends an HTTP-style POST header, optionally with an
 * ECDSA signature in hex, followed by the JSON body. It then starts a background thread that polls
 * the socket and issues asynchronous receives, which store the latest datagram in a shared
 * ReceiveThreadData. The caller spins until that thread signals completion, then leaves the group
 * and parses the stored text. Cancellation propagates as an exception; every other failure yields
 * false.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;


namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// This class is used to push multi-cast LEAP requests to the processor over the network.
    /// </summary>
    [BelridorLogging]
    public class MulticastLeapClient : IDisposable
    {
        public const int DefaultMulticastPort = 2647;
        private const int MinLocalPortNumber = 1024; //Any port number less than 1024 is categorized as 'well-known' port number.
        private const int MaxLocalPortNumber = 5000; //This is kept arbitrarily as no Multi-cast port number to have collision with any existing port numbers
        private const string DefaultMulticastAddress = "239.255.255.255";
        /// <summary>
        /// {0} takes the Authorization line, or nothing when no key is given, and {1} the body
        /// length; GetHeader swaps each \n for Environment.NewLine before sending.
        /// </summary>
        private const string McLeapRequestHeader = "POST /leap HTTP/1.1\n{0}Content-Length:{1}\n\n";
        private const string AuthorizationTagSHA512 = "Authorization:Signature keyID=\"subsystem\",algorithm=\"ecdsa-sha512\",signature=\"{0}\"\n";
        private const string AuthorizationTagSHA384 = "Authorization:Signature keyID=\"subsystem\",algorithm=\"ecdsa-sha384\",signature=\"{0}\"\n";
        /// <summary>
        /// Greedy match from the first '{' to the last '}', so the whole JSON object, nested braces
        /// included, is captured as one match.
        /// </summary>
        private const string regexToGetJSONString = "\\{(.|\\s)*\\}";
        private const string ResponsePreamble = "HTTP/1.1";
        /// <summary>
        /// Used as the multicast time-to-live, the number of router hops the datagram may cross.
        /// </summary>
        private const int TimeToKeepConnectionAlive = 10;
        /// <summary>
        /// Size in bytes of the fresh buffer handed to each BeginReceive.
        /// </summary>
        private const int ResponseBufferSize = 1024;
        /// <summary>
        /// Milliseconds from the receive thread's start until it stops polling for datagrams.
        /// </summary>
        private const int ResponseTimeout = 3000;
        /// <summary>
        /// Milliseconds slept between polls of Socket.Available.
        /// </summary>
        private const int ResponseThreadSleepTime = 1;

        /// <summary>
        /// Multi-cast endpoint onto which the request is pushed to the multiple processors.
        /// Default value is IP 239.255.255.255 and port 2647.
        /// </summary>
        public IPEndPoint MulticastEndPoint { get; private set; }

        /// <summary>
        /// Local IP address of the system whose properties like IP address, subnet mask etc. are to be updated.
        /// </summary>
        public IPAddress LocalIPAddressForProcessorCommunications { get; private set; }

        /// <summary>
        /// Selects the template for the configured algorithm; any other algorithm value gives an
        /// empty template and so no Authorization line text.
        /// </summary>
        private string AuthorizationTag
        {
            get
            {
                string authorizationTag = string.Empty;

                switch (algorithm)
                {
                    case SignatureAlgorithm.SHA384:
                        authorizationTag = AuthorizationTagSHA384;
                        break;

                    case SignatureAlgorithm.SHA512:
                        authorizationTag = AuthorizationTagSHA512;
                        break;
                }

                return authorizationTag;
            }
        }

        /// <summary>
        /// Assigned only by the first constructor; the constructor that takes an endpoint leaves it
        /// at the enum default.
        /// </summary>
        private readonly SignatureAlgorithm algorithm;

        private static ILogger<MulticastLeapClient> Log => BelridorLogging<MulticastLeapClient>.Log;

        #region - Constructors -

        /// <summary>
        /// Targets the default multicast group and port; the algorithm is assigned after the
        /// chained constructor has set both addresses.
        /// </summary>
        public MulticastLeapClient(IPAddress localIPAddressForProcessorCommunications, SignatureAlgorithm algorithm)
            : this(new IPEndPoint(IPAddress.Parse(DefaultMulticastAddress), DefaultMulticastPort), localIPAddressForProcessorCommunications)
        {
            this.algorithm = algorithm;
        }

        public MulticastLeapClient(IPEndPoint multicastEndPoint, IPAddress localIPAddressForProcessorCommunications)
        {
            this.MulticastEndPoint = multicastEndPoint;
            this.LocalIPAddressForProcessorCommunications = localIPAddressForProcessorCommunications;
        }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// Returns true only when the receive thread stored a reply that ValidateResponse accepts.
        /// OperationCanceledException is rethrown; any other exception, including
        /// NoLocalPortsToBindToException and socket or JSON errors, is logged and gives false.
        /// </summary>
        public bool PushNetworkSettings(NetworkSettingsHttpLeapRequest request, byte[] privateKey, CancellationToken cancellationToken)
        {
            var responseReceived = false;

            try
            {
                // If cancellation was already requested, bail out rather than opening a local socket at all;
                // the receive loop below also observes the token once running so a stop still ends the wait promptly.
                if (!cancellationToken.IsCancellationRequested)
                {
                    // The socket is closed when this block ends, including when a cancellation
                    // exception leaves it early.
                    using (var socket = CreateSocketOnLocalPort())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // The request is sent once, and the receive thread starts only afterwards;
                        // replies that arrive in between wait in the socket buffer and are picked
                        // up through Socket.Available.
                        SendMessage(socket, CreateMessage(request, privateKey));

                        cancellationToken.ThrowIfCancellationRequested();
                        // The receive thread gets ResponseTimeout, 3000 ms, and a preamble of
                        // "HTTP/1.1" for ValidateResponse to check against.
                        var receivedData = new ReceiveThreadData(ResponsePreamble, socket, ResponseTimeout);
                        var receiveThread = new Thread(PushNetworkSettingsThreadRoutine) { IsBackground = true };
                        receiveThread.Start(receivedData);

                        // Waiting for the receive thread's completion signal, with this request's cancellation observed throughout: a
                        // cancellation abandons the wait promptly (the thread is a background thread and still runs out on its own timeout).
                        while (!receivedData.ReceiveCompleteEvent.WaitOne(0, false))
                        {
                            // The surrounding loop polls the event with a zero timeout, so this
                            // check runs continuously until the thread signals.
                            cancellationToken.ThrowIfCancellationRequested();
                        }

                        try
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            // Leaves the multicast group joined in CreateSocketOnLocalPort, naming the
                            // same bound local address.
                            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(MulticastEndPoint.Address, ((IPEndPoint)socket.LocalEndPoint).Address));

                            cancellationToken.ThrowIfCancellationRequested();
                            // Reads whatever Response the receive callback wrote last; the thread has
                            // finished by the time control reaches here.
                            responseReceived = ValidateResponse(receivedData);
                        }
                        finally
                        {
                            receivedData.Dispose();
                        }
                    }
                }
            }
            // A cancellation that lands mid-send/mid-receive propagates so the caller can settle the
            // request as cancelled; every other failure is logged and reported as "no response".
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The request body is logged again next to both addresses so a failed push can be
                // matched to what was sent.
                Log.LogError(ex, "Error while sending network settings: {Message} from Local IP Address: {LocalIpAddress} to multi-cast endpoint: {MulticastEndPoint}",
                    request.GetLeapMessage(), LocalIPAddressForProcessorCommunications, MulticastEndPoint);
            }

            return responseReceived;
        }

        #endregion

        #region - Socket creation and helper methods -

        /// <summary>
        /// This method validates response sent by processors.
        /// </summary>
        /// <param name="receivedData">Threaded response received from processor</param>
        /// <returns>True if the response indicates success.</returns>
        private bool ValidateResponse(ReceiveThreadData receivedData)
        {
            var responseReceived = false;
            var response = receivedData.Response;

            // Null means no datagram carrying data was read before the thread finished.
            if (response == null)
            {
                Log.LogDebug("No multi-cast response received from the processor");
            }
            else if (response.StartsWith(receivedData.ResponsePreamble, StringComparison.Ordinal))
            {
                Log.LogInformation("Received multi-cast response from processor: {Response}", response);

                var regexObject = new Regex(regexToGetJSONString);
                var responseMessage = regexObject.Matches(response)[0];

                var responseObj = JsonConvert.DeserializeObject<MulticastNetworkSettingsHttpResponse>(responseMessage.ToString(), LocalAssociationProtocolHelper.JsonSerializerSettings);
                // Success needs the exact status text "200 OK" and a non-null ProgressResources in
                // the reply header; any other status is reported as false.
                responseReceived = responseObj.Payload.Header.StatusCode == "200 OK" && responseObj.Payload.Header.ProgressResources != null;
            }
            else
            {
                Log.LogDebug("Multi-cast response received does not start with {ResponsePreamble}. Received response is : {Response}", receivedData.ResponsePreamble, response);
            }

            return responseReceived;
        }

        /// <summary>
        /// Receives multi-cast responses on the socket until the timeout elapses or a response is signalled,
        /// then waits for pending receives and signals completion.
        /// </summary>
        /// <param name="data">Thread's data as object cf. ParameterizedThreadStart</param>
        private static void PushNetworkSettingsThreadRoutine(Object data)
        {
            var receiveCompleteEventObject = (ReceiveThreadData)data;
            var asyncResultWaitHandles = new List<WaitHandle>();
            IAsyncResult pendingReceive = null;
            // The deadline is wall-clock time: 3000 ms after the thread starts.
            var retryEndTime = DateTime.Now.AddMilliseconds(receiveCompleteEventObject.Timeout);

            // Polls about once per millisecond until the deadline passes or ResponseReceivedEvent
            // is set.
            while ((DateTime.Compare(DateTime.Now, retryEndTime) <= 0) && !receiveCompleteEventObject.ResponseReceivedEvent.WaitOne(0, false))
            {
                try
                {
                    // Each pass that finds bytes waiting, with no earlier receive still pending,
                    // starts a new asynchronous receive and records its wait handle for the final wait.
                    if ((pendingReceive == null || pendingReceive.IsCompleted) && receiveCompleteEventObject.Socket.Available > 0) // Is there data to read?
                    {
                        // Async receive
                        var responseThreadBuffer = new ResponseThreadBuffer(ResponseBufferSize, receiveCompleteEventObject);
                        // The buffer object carries both the byte array and the shared
                        // ReceiveThreadData, so the static callback can find the socket and store the
                        // reply.
                        var asyncResult = receiveCompleteEventObject.Socket.BeginReceive(responseThreadBuffer.Buffer, 0, responseThreadBuffer.BufferSize, SocketFlags.None, ProcessReceivedMcleapData, responseThreadBuffer);
                        pendingReceive = asyncResult;
                        asyncResultWaitHandles.Add(asyncResult.AsyncWaitHandle);
                    }
                }
                catch (ObjectDisposedException)
                {
                    // The socket was closed when the push ended; stop polling.
                    break;
                }
                Thread.Sleep(ResponseThreadSleepTime); // Some delay to prevent thread hog
            }

            // Wait to make sure we get all responses
            if (!receiveCompleteEventObject.ResponseReceivedEvent.WaitOne(0, false) && asyncResultWaitHandles.Count > 0)
            {
                // Waits for every receive started above, so a reply read just before the deadline
                // is stored before completion is signalled.
                WaitHandle.WaitAll(asyncResultWaitHandles.ToArray());
            }

            // Releases the spin loop in PushNetworkSettings.
            receiveCompleteEventObject.ReceiveCompleteEvent.Set();
        }

        /// <summary>
        /// Async callback to collect datagram from air
        /// </summary>
        /// <param name="asyncResult">IAsyncResult param</param>
        private static void ProcessReceivedMcleapData(IAsyncResult asyncResult)
        {
            var responseThreadBuffer = (ResponseThreadBuffer)asyncResult.AsyncState;
            var receivedThreadData = responseThreadBuffer.ReceivedData;

            try
            {
                // EndReceive returns the byte count. The whole buffer is decoded and NUL padding
                // is trimmed, so the text ends where the datagram did because each receive gets a
                // fresh zeroed buffer.
                var count = receivedThreadData.Socket.EndReceive(asyncResult);
                if (count > 0)
                {
                    // Each completed receive overwrites Response, so when several datagrams arrive
                    // the last one to complete is the one validated.
                    receivedThreadData.Response = Encoding.ASCII.GetString(responseThreadBuffer.Buffer).Trim('\0');
                }
            }
            catch (SocketException ex) 
            {
                // If the _socket is no longer available for reading due to some reason we just to not read new data.
                Log.LogError(ex, "Error while receiving multi-cast response.");
            }
            catch (ObjectDisposedException)
            {
                // The socket was closed when the push ended; nothing more to read.
            }
        }

        /// <summary>
        /// This method uses local IP address provided by a call back to the client from
        /// the processor, at the start of the authenticate. This method looks for local end point and creates a _socket.
        /// </summary>
        /// <returns></returns>
        private Socket CreateSocketOnLocalPort()
        {
            int localPortNumber;
            var randomNumber = new Random();            
            // Snapshot of UDP listeners bound to this address or to IPAddress.Any, taken once
            // before the search and not refreshed between candidates.
            var portsInUse = GetAllUdpPortsInUseOnLocalAddress(LocalIPAddressForProcessorCommunications);
            var walkCount = 0;

            do
            {
                // The upper bound of Random.Next is exclusive, so candidates range from 1024 to
                // 4999.
                localPortNumber = randomNumber.Next(MinLocalPortNumber, MaxLocalPortNumber);

                //Just to avoid mindless looping through for finding a free port.
                walkCount++;
                // The 101st candidate throws, so at most 100 random picks are tried; a candidate
                // equal to the multicast port or found in the snapshot is rejected, and repeats
                // are possible.
                if (walkCount > 100)
                {
                    var ex = new NoLocalPortsToBindToException
                    {
                        Data = { { "LocalIPAddress", LocalIPAddressForProcessorCommunications },
                                 { "MaxNumberOfPortsToTest", 100 },
                                 { "PortsToAvoid", MulticastEndPoint.Port },
                                 { "PortsInUse", portsInUse} }
                    };
                    throw ex;
                }

            } while ((MulticastEndPoint.Port == localPortNumber) || //Socket should never be created on the multi-cast port which we recieve response upon, thus continuing in do while loop
                    (portsInUse.Contains(localPortNumber))); //Some other _socket is already using the port "localPortNumber", thus, trying to find free port. 

            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Requests the largest receive buffer so replies queue while the receive thread
            // starts; the OS may cap the value.
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, Int32.MaxValue);

            // The socket is bound before the membership call because that call reads the bound
            // address back from LocalEndPoint.
            socket.Bind(new IPEndPoint(LocalIPAddressForProcessorCommunications, localPortNumber));
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, TimeToKeepConnectionAlive);

            // Add _socket to multicast address
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(MulticastEndPoint.Address, ((IPEndPoint)socket.LocalEndPoint).Address));
            return socket;
        }

        /// <summary>
        /// Returns a read only collection of UDP port numbers in use on the selected interface.
        /// </summary>
        /// <param name="localIPAddress">Local IP address whose UDP port numbers in use are to be returned</param>
        /// <returns> Returns list of port numbers currently being used by the UDP. In case, no UDP endpoints are currently available, an empty collection is returned. 
        /// </returns>
        internal static ReadOnlyCollection<int> GetAllUdpPortsInUseOnLocalAddress(IPAddress localIPAddress)
        {
            var localUdpPortNumbersInUse = new List<int>();
            // Wildcard listeners are included because a socket bound to IPAddress.Any holds its
            // port on every local address.
            var udpListenerEndpoints = Array.FindAll(IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners(), ipEndPoint => ipEndPoint.Address.Equals(localIPAddress) || ipEndPoint.Address.Equals(IPAddress.Any));

            foreach (var ipEndPoint in udpListenerEndpoints)
            {
                localUdpPortNumbersInUse.Add(ipEndPoint.Port);
            }

            return localUdpPortNumbersInUse.AsReadOnly();
        }

        /// <summary>
        /// Creates message with headers as per MCLEAP specific format
        /// </summary>
        /// <param name="request">Network settings request</param>
        /// <param name="privateKey">Private key</param>
        /// <returns>Request message</returns>
        private string CreateMessage(NetworkSettingsHttpLeapRequest request, byte[] privateKey)
        {
            // The body is produced once and used both for signing and as the sent text, so the
            // signature covers exactly what follows the header.
            var body = request.GetLeapMessage();
            var message = GetHeader(body, privateKey) + body;
            Log.LogInformation("Sending multi-cast message to processor: {Message}", message);
            return message;
        }

        /// <summary>
        /// Gets header for multi-cast message.
        /// </summary>
        /// <param name="body">Body of request</param>
        /// <param name="privateKey">Private key</param>
        /// <returns>Complete header</returns>
        private string GetHeader(string body, byte[] privateKey)
        {
            string header;

            // Without a key no Authorization line is added, leaving only the request line and
            // Content-Length.
            if (privateKey != null)
            {
                var signature = string.Empty;

                // Signs the body with the configured algorithm; a null DER result leaves the
                // signature field empty in the header.
                using (var signatureAuthority = new MessageEcdsaSignatureAuthority(privateKey, this.algorithm))
                {
                    var signatureBytes = signatureAuthority.GetDerEncodedSignature(body);

                    if (signatureBytes != null)
                    {
                        // Upper-case hex, two characters per byte; bytes 0x30 0x45 become "3045".
                        signature = string.Concat(signatureBytes.Select(data => data.ToString("X2")));
                    }
                }

                var authorizationTag = string.Format(AuthorizationTag, signature);
                // Content-Length is the body's character count, which equals its byte count
                // because SendMessage encodes one byte per character.
                header = String.Format(String.Format(McLeapRequestHeader, authorizationTag, body.Length).Replace("\n", Environment.NewLine));
            }
            else
            {
                header = String.Format(String.Format(McLeapRequestHeader, string.Empty, body.Length).Replace("\n", Environment.NewLine));
            }
            return header;
        }

        /// <summary>
        /// Sends message to a configured multi-cast IP end point.
        /// </summary>
        /// <param name="socket">_socket on which request has to be sent</param>
        /// <param name="message">Message to be sent</param>
        private void SendMessage(Socket socket, string message)
        {
            // The whole message goes out as one ASCII datagram; Encoding.ASCII replaces any
            // non-ASCII character with '?'.
            socket.SendTo(Encoding.ASCII.GetBytes(message), MulticastEndPoint);
        }

        #endregion

        #region dispose methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records that disposal happened; the client holds no socket between calls, since
        /// each push creates and closes its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        private bool disposed;

        #endregion
    }

    /// <summary>
    /// This is a serializable class derived from the System.Exception class. It is thrown in case when
    /// there are no local ports available for multi-cast messages.
    /// </summary>
    [Serializable]
    public class NoLocalPortsToBindToException : Exception
    {
        public NoLocalPortsToBindToException() { }
        public NoLocalPortsToBindToException(string message) : base(message) { }
        public NoLocalPortsToBindToException(string message, Exception innerException) : base(message, innerException) { }
        protected NoLocalPortsToBindToException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Shared by PushNetworkSettings, the receive thread and the receive callback: the socket,
    /// timeout and preamble are fixed at construction, while Response is written by the callback
    /// and read after ReceiveCompleteEvent is set.
    /// </summary>
    public class ReceiveThreadData
    {
        private ManualResetEvent receiveCompleteEvent;
        private string responsePreamble;
        private readonly Socket socket;
        private readonly int timeout;
        private ManualResetEvent responseReceivedEvent;

        public ReceiveThreadData(string responsePreamble, Socket socket, int timeout)
        {
            this.responsePreamble = responsePreamble;
            this.socket = socket;
            this.timeout = timeout;
            this.receiveCompleteEvent = new ManualResetEvent(false);
            this.responseReceivedEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Null until a receive with data completes; each later receive overwrites it.
        /// </summary>
        public string Response { get; set; }

        public ManualResetEvent ResponseReceivedEvent
        {
            get
            {
                return this.responseReceivedEvent;
            }
        }

        /// <summary>
        /// Set once by the receive thread as its last step; PushNetworkSettings spins on it.
        /// </summary>
        public ManualResetEvent ReceiveCompleteEvent
        {
            get
            {
                return this.receiveCompleteEvent;
            }
        }

        public Socket Socket
        {
            get
            {
                return this.socket;
            }
        }

        public int Timeout
        {
            get
            {
                return timeout;
            }
        }

        public string ResponsePreamble
        {
            get
            {
                return responsePreamble;
            }
        }

        /// <summary>
        /// Closes both events and clears the fields, after which the event properties return null.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.receiveCompleteEvent != null)
                {
                    this.receiveCompleteEvent.Close();
                    this.receiveCompleteEvent = null;
                }
                if (this.responseReceivedEvent != null)
                {
                    this.responseReceivedEvent.Close();
                    this.responseReceivedEvent = null;
                }
            }
        }
    }
}
