/*
 * Acts as the single hub between the application and the control processors. Outgoing messages go
 * through Send or Resend to the outgoing handler. Incoming bytes from per-system UDP or TCP
 * receivers flow into a shared blocking queue whose consumer is this reactor; HandleMessage
 * filters them and the demultiplexer routes them by type to the Handle methods. Sent messages that
 * expect replies are kept in the outgoing message store and paired with a reply set, so
 * acknowledgements, responses and resend requests can find them by message id. One real instance
 * and one unit-test instance are held in static fields, only one may exist at a time, and Dispose
 * clears both. The receiver list and the table of failed TCP systems are static and shared, and a
 * ten-minute timer retries failed TCP systems until that table is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Timers;
using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
    [BelridorLogging]
    public class ReactorManager : CommunicationFramework.Reactor.IReactor, Handler.IMessageHandler, Handler.IMessageTypeHandler, IObservableReactor
    {
        /// <summary>
        /// Static, so it outlives a single instance. BuildUnitTestReactor replaces it, CleanUp
        /// clears it, and Receivers hands out a copy.
        /// </summary>
        private static List<ISystemMessageReceiver> receivers = new List<ISystemMessageReceiver>();
        private Handler.MessageTypeDemultiplexer demux;
        private Handler.IMessageHandler outgoingHandler;
        /// <summary>
        /// Incoming bytes from every receiver are queued here and handed to this reactor's
        /// HandleMessage once the queue has a handler and has been started.
        /// </summary>
        private Message.ByteArraySystemMessageBlockingQueue byteArraySystemMessageBlockingCollection = new Message.ByteArraySystemMessageBlockingQueue();
        /// <summary>
        /// Guards creation of both static instances in Instance and UnitTestReactor.
        /// </summary>
        private static object locker = new object();
        private static ReactorManager reactor = null;
        private static ReactorManager testReactor = null;
        private List<IReactorObserver> reactorObservers = new List<IReactorObserver>();


        /// <summary>
        /// Source of ids for tracked message types; reset during cleanup.
        /// </summary>
        private Utilities.SequenceNumber outgoingMessageId;
        private OutgoingMessageStore outgoingMessageStore;

        private ReplySetManager replySetManager;

        private bool disposed;
        /// <summary>
        /// Systems whose TCP setup threw a DisconnectionException, keyed by system id. The timer
        /// retries each key, and removing an entry on success is what lets the timer stop.
        /// </summary>
        private static Dictionary<ushort, IPEndPoint> tcpConnectionFailures = new Dictionary<ushort, IPEndPoint>();
        private readonly System.Timers.Timer connectionTimer = new System.Timers.Timer();
        /// <summary>
        /// 600000 ms is 10 minutes, the period between TCP reconnection rounds.
        /// </summary>
        private static int connectionAttemptInterval = 600000; // 10 minutes in Ms

        internal const int MaxRetries = 1;

        /// <summary>
        /// Private, so instances come only from Instance, UnitTestReactor or BuildTestReactor. The
        /// reactor registers itself with the demultiplexer so typed dispatch lands in its own
        /// Handle methods. The store is sized from the policy's retained-message limit.
        /// </summary>
        private ReactorManager(Handler.IMessageHandler outgoingHandler, ReplySetManager replySetManager)
        {
            this.outgoingHandler = outgoingHandler;
            this.demux = new Handler.MessageTypeDemultiplexer();
            this.demux.AddHandler(this);
            this.outgoingMessageId = new Utilities.SequenceNumber();
            this.outgoingMessageStore = new OutgoingMessageStore((int)CommunicationManager.Instance.Policy.MaxOutgoingMessagesRetained);
            this.replySetManager = replySetManager;
            // Message Validators Registration
            BelridorProtocol.IPL.RegisterValidator(NetworkMessage.DoWeHaveFullIPLMessage);
            BelridorProtocol.DeviceIP.RegisterValidator(Belridor.DeviceIP.CommunicationManager.ParseResponseMessage);
        }

        /// <summary>
        /// Builds the real reactor on first use, under the lock. The static field is assigned
        /// before BuildReactor runs because setup reads that field to register the queue handler
        /// and set IsValid. Building it also drops any test reactor reference.
        /// </summary>
        public static CommunicationFramework.Reactor.IReactor Instance
        {
            get
            {
                lock (locker)
                {
                    if (reactor == null)
                    {
                        reactor = new ReactorManager(new Network.HybridSenderManager(), new ReplySetManager());
                        reactor.BuildReactor();
                        testReactor = null;
                    }
                    return reactor;
                }
            }
        }
        /// <summary>
        /// Refuses to build while a real reactor exists, so only one reactor listens at a time; the
        /// real one must be disposed first. Uses a mock sender and mock receivers instead of the
        /// network.
        /// </summary>
        public static CommunicationFramework.Reactor.IReactor UnitTestReactor
        {
            get
            {
                lock (locker)
                {
                    if (testReactor == null)
                    {
                        if (reactor != null)
                        {
                            throw new BelridorException("Cannot initialize test reactor when actual reactor is present. Please dispose actual reactor first before building test reactor.");
                        }
                        testReactor = new ReactorManager(new Network.MockUdpSenderManager(), new ReplySetManager());
                        testReactor.BuildUnitTestReactor();
                    }
                    return testReactor;
                }
            }
        }

        /// <summary>
        /// Returns whichever outgoing handler was supplied at construction: the hybrid sender for
        /// the real reactor, the mock sender for tests, or the handler given to BuildTestReactor.
        /// </summary>
        public Handler.IMessageHandler UdpSenderManager
        {
            get { return outgoingHandler; }
        }

        /// <summary>
        /// Returns a snapshot, so callers can iterate while receivers are added or removed.
        /// </summary>
        public static ISystemMessageReceiver[] Receivers
        {
            get
            {
                lock (locker)
                {
                    return receivers.ToArray();
                }
            }
        }

        /// <summary>
        /// Set true at the end of BuildReactor. Set false when sending a reply or a requested
        /// resend fails with a disconnection or a timeout.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Untracked message types all get id 0 and do not advance the sequence; only tracked types
        /// consume a new value.
        /// </summary>
        public ushort GetNextMessageId(CommunicationManager.MessageType msgType)
        {
            var messageId = CommunicationManager.IsMessageIdTracked(msgType) ? this.outgoingMessageId.GetNextValue() : (ushort)0;
            return messageId;
        }

        /// <summary>
        /// Reads the attempt count from the store. When it equals the policy's MaxResendRequests
        /// exactly, it logs the current incoming queue depth. The count is returned unchanged
        /// either way.
        /// </summary>
        public byte GetNumberOfCommunicationAttemptsForMessage(ushort messageId)
        {
            byte attempt = this.outgoingMessageStore.GetNumberOfCommunicationAttemptsForMessage(messageId);
            if (CommunicationManager.Instance.Policy.MaxResendRequests == attempt)
            {
                string log = string.Format("Max resend attempt reached with message queue count: {0}", this.byteArraySystemMessageBlockingCollection.Count);
                Log.LogInformation("{Message}", log);
            }
            return attempt;
        }

        /// <summary>
        /// Registers a reply waiter for the message. Only messages with Normal receiver processing
        /// get one; all others return null. The expected responders come from the topology as a map
        /// of system id to processor ids, and an empty map is only logged, never rejected.
        /// </summary>
        public ReplyWaiter Prepare(NetworkMessage msg, IReplyWaiterNotification msWaiter, bool includeNonRespondingProcs = false)
        {
            ReplyWaiter waiter = null;
            if (msg.Header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.Normal)
            {
                Dictionary<ushort, List<byte>> expectedResponse = GetExpectedResponseIds(msg, includeNonRespondingProcs);

                Log.LogInformation("GUI sends messages with MessageId: {MessageId} to SystemID: {SystemId} & ProcessorID: {ProcessorId} and expects response from Systems: {ExpectedResponseSystems} & processors: {ExpectedResponseProcessors}",
                    msg.Header.MessageId.ToString("X4"),
                    msg.Header.SystemId,
                    msg.Header.ReceiverId,
                    string.Join(", ", expectedResponse.Keys),
                    string.Join(", ", expectedResponse.Values.SelectMany(procId => procId)));
                // For an empty expected list, the first master system's processors are logged for
                // comparison.
                if (!expectedResponse.Any())
                { 
                    IList<ushort> masterSystemIds = CommunicationManager.Instance.Topology.GetAllSystemIds();
                    if (masterSystemIds.Any())
                    {
                        Log.LogInformation("Expected response list is empty. Master Systems: {MasterSystems} and Processors {Processors}",string.Join(", ", masterSystemIds), string.Join(", ", CommunicationManager.Instance.Topology.GetAllProcessorIds(masterSystemIds.First())));

                    }
                    else
                    {
                        Log.LogInformation("Master system list is empty alomg with expected response List");
                    }
                }
                // The reply set is keyed by the outgoing message id, the same key the store and
                // later acknowledgements use.
                var rs = new ReplySet(msg.Header.MessageId, expectedResponse);
                waiter = replySetManager.Add(msg.Header.MessageId, rs, msWaiter);
                
            }

            return waiter;
        }

        /// <summary>
        /// Normal messages record a send time with acknowledgements and, if their type is tracked,
        /// are stored so resends and resend requests can find them by id. Other messages only
        /// record a send time. If the handler throws, the store entry and reply waiter are removed
        /// before the exception is rethrown, so a failed send leaves nothing waiting for a reply.
        /// </summary>
        public void Send(NetworkMessage msg, CancellationToken cancellationToken = default(CancellationToken))
        {
            var state = new TransmissionState(msg);
            if (msg.Header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.Normal)
            {
                state.SendingAtTimeWithAcknowledgements(DateTime.Now.Ticks);
                if (CommunicationManager.IsMessageIdTracked(msg.Header.MessageType))
                {
                    this.outgoingMessageStore.Add(msg.Header.MessageId, state);
                }
            }
            else
            {
                state.SendingAtTimeNoAcknowledgements(DateTime.Now.Ticks);
            }

            try
            {
                this.outgoingHandler.HandleMessage(msg, cancellationToken);
            }
            catch
            {
                this.SendFailed(msg);
                throw;
            }
        }

        private void SendFailed(NetworkMessage msg)
        {
            this.outgoingMessageStore.Remove(msg.Header.MessageId);
            this.replySetManager.RemoveReplyWaiter(msg.Header.MessageId);
        }

        /// <summary>
        /// Releases the stored message and its reply waiter for this id, through the same two
        /// removals as a failed send.
        /// </summary>
        public void SendCompleted(ushort msgId)
        {
            this.outgoingMessageStore.Remove(msgId);
            this.replySetManager.RemoveReplyWaiter(msgId);
        }

        /// <summary>
        /// For a TCP system, fetches the TCP receiver for the system's TCP address and port from
        /// the client manager and starts it before a resend goes out.
        /// </summary>
        private static void RestartReceiver(ushort systemId)
        {
            NetworkTopology topology = CommunicationManager.Instance.Topology;
            if (topology.GetCommunicationProtocolType(systemId) != CommunicationProtocolType.Tcp)
            {
                return;
            }
            ISystemMessageReceiver receiver = TCPClientManager.Instance.GetTCPReceiver(new IPEndPoint(topology.GetTcpAddress(systemId), topology.GetTcpPort(systemId)), systemId);
            receiver.Start();
        }

        /// <summary>
        /// Resends the stored message unchanged. Nothing happens unless both a transmission state
        /// and a stored message exist for the id.
        /// </summary>
        public void Resend(ushort messageId)
        {
            TransmissionState state = this.outgoingMessageStore.GetTransmissionState(messageId);
            if (state != null)
            {
                NetworkMessage retryMsg = this.outgoingMessageStore.Get(messageId);
                if (retryMsg != null)
                {
                    RestartReceiver(retryMsg.Header.SystemId);
                    state.ResendingAtTime(DateTime.Now.Ticks);
                    this.outgoingHandler.HandleMessage(retryMsg, default(CancellationToken));
                }
            }
        }

        /// <summary>
        /// Unlike the plain overload, this marks the message as a resend and narrows its header to
        /// the given processors, then re-marshals so the new header is sent. Example: if processors
        /// 1, 2 and 3 were expected and only 2 answered, passing {1, 3} asks only those two to
        /// acknowledge.
        /// </summary>
        public void Resend(ushort messageId, IList<byte> requestedAcknowlegements, CancellationToken cancellationToken)
        {
            TransmissionState state = this.outgoingMessageStore.GetTransmissionState(messageId);
            if (state != null)
            {
                NetworkMessage retryMsg = this.outgoingMessageStore.Get(messageId);
                if (retryMsg != null)
                {
                    RestartReceiver(retryMsg.Header.SystemId);
                    retryMsg.MarkResend();
                    retryMsg.Header.SetRequestedAcknowledgementSet(requestedAcknowlegements);
                    retryMsg.MarshalDataForResend();
                    state.ResendingAtTime(DateTime.Now.Ticks);
                    this.outgoingHandler.HandleMessage(retryMsg, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Throws at once if already cancelled. Resends only when the id is in both the store and
        /// the reply manager and a waiter exists. It then blocks the caller for up to timeout
        /// milliseconds on that waiter.
        /// </summary>
        public void ResendWithTimeOut(ushort messageId, IList<byte> requestedAcknowlegements, uint timeout, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (this.outgoingMessageStore.Contains(messageId) && this.replySetManager.Contains(messageId))
            {
                ReplyWaiter replyWaiter = this.replySetManager.GetReplyWaiter(messageId);
                if (replyWaiter != null)
                {
                    Resend(messageId, requestedAcknowlegements, cancellationToken);
                    replyWaiter.Wait((int)timeout);
                }
            }
        }

        /// <summary>
        /// Entry point for queued incoming messages. A message with no requested acknowledgement
        /// set is dispatched. Otherwise it is dispatched only if the local processor id is in the
        /// set: with local id 5, a set of {2, 5} is dispatched and {2, 3} is dropped silently. The
        /// caller's token is not passed on.
        /// </summary>
        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (msg.Header.RequestedAcknowledgementSet == null || (null != msg.Header.RequestedAcknowledgementSet && msg.Header.GetRequestedAcknowledgementSetAsList().Contains(CommunicationManager.Instance.Topology.LocalProcessorId)))
            {
                this.demux.HandleMessage(msg, default(CancellationToken));
            }
        }

        /// <summary>
        /// Runs the servant for the message, then sends its reply, if there is one.
        /// </summary>
        public void HandleCommand(NetworkMessage msg)
        {
            IAction action = ServantFactory.Instance.Execute(msg);
            HandleResponseToIncomingMessage(msg, action);
        }

        /// <summary>
        /// No reply is sent when the servant returned no action or the sender asked for NoReply.
        /// The reply is an Acknowledgement in the same system carrying the incoming message id,
        /// with this processor as sender and the original sender as receiver, so the other side can
        /// match it to its request. A disconnection marks the reactor invalid and is swallowed; a
        /// timeout marks it invalid and is rethrown.
        /// </summary>
        private void HandleResponseToIncomingMessage(NetworkMessage incomingMessage, IAction action)
        {
            if (action == null || incomingMessage.Header.ReceiverProcessing == CommunicationManager.ReceiverProcessing.NoAcknowledgements)
            {
                return;
            }

            // Make response and send it
            MessageHeader inHeader = incomingMessage.Header;
            NetworkMessage outMessage =
                new NetworkMessage(
                    new MessageHeader(
                        inHeader.SystemId,
                        false,
                        CommunicationManager.MessageType.Acknowledgement,
                        CommunicationManager.Instance.Topology.LocalProcessorId,
                        inHeader.SenderId,
                        inHeader.MessageId));
            outMessage.UnicastMessage = action.UnicastMessage();
            outMessage.MarshalData(action);
            try
            {
                this.outgoingHandler.HandleMessage(outMessage, default(CancellationToken));
            }
            catch (DisconnectionException)
            {
                IsValid = false;
            }
            catch (BelridorCommunicationTimeoutOccurredException)
            {
                IsValid = false;
                throw;
            }
        }

        /// <summary>
        /// The servant runs first, so whatever the acknowledgement carries is applied before the
        /// reply set is updated.
        /// </summary>
        public void HandleAcknowledgement(NetworkMessage msg)
        {
            ServantFactory.Instance.Execute(msg);
            this.replySetManager.ResponseArrival(msg);
        }

        /// <summary>
        /// Responses only feed the reply set; no servant runs for them.
        /// </summary>
        public void HandleResponse(NetworkMessage msg)
        {
            this.replySetManager.ResponseArrival(msg);
        }

        /// <summary>
        /// Events are treated exactly as commands, including the reply.
        /// </summary>
        public void HandleEvent(NetworkMessage msg)
        {
            HandleCommand(msg);
        }

        /// <summary>
        /// Resend actions get follow-up work here. Negative acknowledgements are passed to
        /// HandleNAck. Any other control action is only executed by the servant.
        /// </summary>
        public void HandleControl(NetworkMessage msg)
        {
            IAction action = ServantFactory.Instance.Execute(msg);
            if (action is RequestResendOneControl)
            {
                HandleResendRequest(((RequestResendOneControl)action).RequestedMessageId);
            }
            else if (action is RequestResendManyControl)
            {
                HandleResendRequest(((RequestResendManyControl)action).RequestedMessageIds);
            }
            else if (action is NegativeAcknowledgementControl)
            {
                HandleNAck(((NegativeAcknowledgementControl)action).MessageId);
            }
        }

        public void HandleTelemetry(NetworkMessage msg)
        {
            ServantFactory.Instance.Execute(msg);
        }

        /// <summary>
        /// Looks up the stored copy by id and sends it again marked as a resend; an id no longer in
        /// the store is ignored. Failures are handled as on the reply path: a disconnection is
        /// swallowed, a timeout is rethrown, and both mark the reactor invalid.
        /// </summary>
        private void HandleResendRequest(ushort id)
        {
            NetworkMessage msg = this.outgoingMessageStore.Get(id);
            if (msg != null)
            {
                msg.MarkResend();
                try
                {
                    this.outgoingHandler.HandleMessage(msg, default(CancellationToken));
                }
                catch (DisconnectionException)
                {
                    IsValid = false;
                }
                catch (BelridorCommunicationTimeoutOccurredException)
                {
                    IsValid = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles each id in order; a timeout on one rethrows and skips the remaining ids.
        /// </summary>
        private void HandleResendRequest(IList<ushort> ids)
        {
            foreach (ushort id in ids)
            {
                HandleResendRequest(id);
            }
        }

        private static void HandleNAck(ushort id)
        {
        }

        /// <summary>
        /// Delegates to the topology, which maps each system id to the processor ids expected to
        /// reply for this receiver and system.
        /// </summary>
        private static Dictionary<ushort, List<byte>> GetExpectedResponseIds(NetworkMessage msg, bool includeNonRespondingProcs = false)
        {
            byte receiverId = msg.Header.ReceiverId;
            ushort systemId = msg.Header.SystemId;
            return CommunicationManager.Instance.Topology.GetExpectedResponseIds(receiverId, systemId, includeNonRespondingProcs);
        }

        /// <summary>
        /// Starts the incoming queue before any receiver exists, so bytes from the first receiver
        /// have a consumer. Each system then gets a receiver for its protocol. If any TCP system
        /// failed, the retry timer starts. Must run after the static reactor field is set, since
        /// the queue handler and IsValid go through that field.
        /// </summary>
        private void BuildReactor()
        {
            NetworkTopology topology = CommunicationManager.Instance.Topology;
            SetupByteArrayMessageHandler();
            int numberOfSystemsInNetwork = topology.GetAllSystemIds().Count;
            for (int i = 0; i < numberOfSystemsInNetwork; i++)
            {
                // The id list is re-read from the topology on every pass and indexed by position.
                ushort currentSystemId = topology.GetAllSystemIds()[i];
                SetupReceiverBasedOnProtocol(topology, currentSystemId);
            }
            if (tcpConnectionFailures.Count > 0)
            {
                StartConnectionTimer();
            }
            reactor.IsValid = true;
        }

        /// <summary>
        /// Subscribes the elapsed handler each time it is called; CleanUp removes one subscription.
        /// </summary>
        private void StartConnectionTimer()
        {
            connectionTimer.Elapsed += ConnectionTimer_Elapsed;
            connectionTimer.Interval = connectionAttemptInterval;
            connectionTimer.Start();
            Log.LogInformation("Started connection timer for time = {ConnectionAttemptInterval}", connectionAttemptInterval);
        }

        /// <summary>
        /// Iterates over a copy of the keys because a successful retry removes its own entry from
        /// the table. Once every failed system has connected the timer stops; otherwise it fires
        /// again after the next interval.
        /// </summary>
        private void ConnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (locker)
            {
                if (this.disposed) { return; }
                Log.LogInformation("Connection timer elapsed");
                foreach (ushort failedSystemId in tcpConnectionFailures.Keys.ToList())
                {
                    TryToSetupReceiverForTcpSystem(failedSystemId);
                }
                if (tcpConnectionFailures.Count == 0)
                {
                    connectionTimer.Stop();
                    Log.LogInformation("Stopped connection timer since all tcp systems are now connected.");
                }
            }
        }

        /// <summary>
        /// Registers the static reactor as the queue's consumer and starts the queue.
        /// </summary>
        private void SetupByteArrayMessageHandler()
        {
            this.byteArraySystemMessageBlockingCollection.AddHandler(reactor);
            this.byteArraySystemMessageBlockingCollection.Start();
        }

        /// <summary>
        /// Protocol types other than Udp and Tcp get no receiver.
        /// </summary>
        private void SetupReceiverBasedOnProtocol(NetworkTopology topology, ushort systemId)
        {
            CommunicationProtocolType comProtocolType = topology.GetCommunicationProtocolType(systemId);
            switch (comProtocolType)
            {
                case CommunicationProtocolType.Udp:
                    SetupReceiverForUdpSystem(systemId);
                    break;
                case CommunicationProtocolType.Tcp:
                    TryToSetupReceiverForTcpSystem(systemId);
                    break;
            }
        }

        /// <summary>
        /// Attempts the TCP setup and records the outcome in the shared failure table. A
        /// DisconnectionException adds the system with its endpoint unless it is already there, and
        /// success removes any earlier entry. Other exceptions are not caught and reach the caller.
        /// </summary>
        private void TryToSetupReceiverForTcpSystem(ushort systemId)
        {
            bool tcpConnectionSuccess = true;
            NetworkTopology topology = CommunicationManager.Instance.Topology;
            int tcpport = topology.GetTcpPort(systemId);
            IPAddress tcpAddress = topology.GetAddress(systemId, CommunicationProtocolType.Tcp);
            Log.LogInformation("Trying to connect to Tcp system: {Address}", tcpAddress);
            try
            {
                SetupReceiverForTcpSystem(systemId);
            }
            catch (DisconnectionException)
            {
                tcpConnectionSuccess = false;
                Log.LogInformation("Connection failed: {Address}", tcpAddress);
                IPEndPoint receiverendpoint = new IPEndPoint(tcpAddress, tcpport);
                if (!tcpConnectionFailures.ContainsKey(systemId))
                {
                    tcpConnectionFailures.Add(systemId, receiverendpoint);
                }
            }
            if (tcpConnectionSuccess)
            {
                Log.LogInformation("Successful Tcp connection: {Address}", tcpAddress.ToString());
                if (tcpConnectionFailures.ContainsKey(systemId))
                {
                    tcpConnectionFailures.Remove(systemId);
                }
            }
        }

        /// <summary>
        /// The UDP listening port is the system id plus the topology's base port, so each system id
        /// gets its own port. Example: base port 2000 and system 3 give port 2003.
        /// </summary>
        private void SetupReceiverForUdpSystem(ushort systemId)
        {
            NetworkTopology topology = CommunicationManager.Instance.Topology;
            IPAddress receiverAddress = topology.GetAddress(systemId, CommunicationProtocolType.Udp);
            byte localprocessorid = topology.LocalProcessorId;
            IPAddress localIPAddress = topology.MakeAddress(localprocessorid);
            int port = topology.Port;

            ISystemMessageReceiver receiver = null;
            receiver = new Network.UdpReceiver(localIPAddress, receiverAddress, GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications, Convert.ToInt32(systemId + port), systemId);

            // this will eventually pass the wrapper object to the MessageDispatcher (Singleton)
            receiver.AddHandler(this.byteArraySystemMessageBlockingCollection);

            // this will start the receiver listening for messages
            receiver.Start();

            receivers.Add(receiver);
            AddObserver(receiver as IReactorObserver);
        }

        /// <summary>
        /// Removes this reactor's dispose handler before adding it back, so repeated calls,
        /// including timer retries, leave a single subscription. The wait blocks until the client
        /// manager's reconnection event is signalled. Only IPL-protocol data from this receiver is
        /// routed into the queue.
        /// </summary>
        private void SetupReceiverForTcpSystem(ushort systemId)
        {
            TCPClientManager.Instance.TcpReceiverDisposeHandler -= OnTcpReceiverDisposed;
            TCPClientManager.Instance.TcpReceiverDisposeHandler += OnTcpReceiverDisposed;
            ISystemMessageReceiver receiver;

            NetworkTopology topology = CommunicationManager.Instance.Topology;
            IPAddress tcpAddress = topology.GetAddress(systemId, CommunicationProtocolType.Tcp);
            //Calling wait handle to hold any new connections until reconnection happens on other opened sockets
            TCPClientManager.Instance.ReconnectionEvent.WaitOne();
            receiver = TCPClientManager.Instance.GetTCPReceiver(new IPEndPoint(tcpAddress, topology.GetTcpPort(systemId)), systemId);
            receiver.AddHandler(BelridorProtocol.IPL, this.byteArraySystemMessageBlockingCollection);
            receiver.Start();

            receivers.Add(receiver);
            AddObserver(receiver as IReactorObserver);
        }

        /// <summary>
        /// Builds an instance around the given outgoing handler with no receivers, no queue handler
        /// and no static registration, so the Instance and UnitTestReactor checks do not see it.
        /// The factory read only touches the servant factory singleton; its value is unused.
        /// </summary>
        public static CommunicationFramework.Reactor.IReactor BuildTestReactor(Handler.IMessageHandler outgoingHandler)
        {
            if (reactor != null || testReactor != null)
            {
                throw new BelridorException("Only one instace of Reactor is expected in the system at a time. Please dispose Instance and/or TestReactor to continue with your testing.");
            }
            CommunicationFramework.Reactor.ReactorManager tmp = new CommunicationFramework.Reactor.ReactorManager(outgoingHandler, new ReplySetManager());
            ServantFactory tmpFactory = ServantFactory.Instance;
            return tmp;
        }

        /// <summary>
        /// Replaces the static receiver list and the queue with fresh ones and attaches one mock
        /// UDP receiver per system, without starting them. The queue's consumer is the static test
        /// reactor, which must already be assigned.
        /// </summary>
        private void BuildUnitTestReactor()
        {
            NetworkTopology topology = CommunicationManager.Instance.Topology;
            ServantFactory tmpFactory = ServantFactory.Instance;
            
            int port = topology.Port;
            byte localprocessorid = topology.LocalProcessorId;
            receivers = new List<ISystemMessageReceiver>();
            this.byteArraySystemMessageBlockingCollection = new Message.ByteArraySystemMessageBlockingQueue();
            IPAddress localIPAddress = topology.MakeAddress(localprocessorid);

            for (int i = 0; i < topology.GetAllSystemIds().Count; i++)
            {
                IPAddress systemIPAddress = topology.GetAddress(topology.GetAllSystemIds()[i], CommunicationProtocolType.Udp);
                ISystemMessageReceiver receiver = new MockUdpReceiver(localIPAddress, systemIPAddress, port);
                receiver.AddHandler(this.byteArraySystemMessageBlockingCollection);
                receivers.Add(receiver);
            }
            this.byteArraySystemMessageBlockingCollection.AddHandler(testReactor);
            this.byteArraySystemMessageBlockingCollection.Start();
        }
        /// <summary>
        /// A second call returns at once. Observers are told before cleanup, while the queue and
        /// handlers still exist. Both static fields are cleared, so the next Instance or
        /// UnitTestReactor access builds a new reactor.
        /// </summary>
        public void Dispose()
        {
            lock (locker)
            {
                if (this.disposed) { return; }
                NotifyObservers();
                CleanUp();
                testReactor = null;
                reactor = null;
                GC.SuppressFinalize(this);
                this.disposed = true;
            }
        }
        private void NotifyObservers()
        {
            foreach(IReactorObserver observer in reactorObservers)
            {
                observer.HandleReactorDispose();
            }
        }
        /// <summary>
        /// Releases shared state as well as this instance's. The sender manager factory, the static
        /// receiver list and the failure table are reset, the retry timer is stopped and
        /// unsubscribed, and the TCP dispose handler is removed, so a later reactor starts clean.
        /// </summary>
        private void CleanUp()
        {
            DisposeByteArrayQueues();
            DisposeOutgoingHandler();
            DisposeReplySetManager();
            this.outgoingMessageId.Reset();
            DisposeOutgoingMessageStore();
            SenderManagerFactory.Reset();
            receivers.Clear();
            reactorObservers.Clear();
            tcpConnectionFailures.Clear();
            connectionTimer.Stop();
            connectionTimer.Elapsed -= ConnectionTimer_Elapsed;
            TCPClientManager.Instance.TcpReceiverDisposeHandler -= OnTcpReceiverDisposed;
        }

        /// <summary>
        /// Resets only the UDP sender held by the sender manager factory.
        /// </summary>
        public static void ResetUdpSender()
        {
            SenderManagerFactory.ResetUdpSender();
        }

        private void DisposeOutgoingMessageStore()
        {
            if (outgoingMessageStore == null)
            {
                return;
            }
            outgoingMessageStore.Dispose();
        }

        /// <summary>
        /// When the client manager disposes a TCP receiver, that receiver is notified as an
        /// observer and dropped from both the observer list and the static receiver list, so
        /// nothing later uses or re-notifies it.
        /// </summary>
        private void OnTcpReceiverDisposed(object sender, EventArgs e)
        {
            if (sender is ITcpReceiver)
            {
                IReactorObserver observer = sender as IReactorObserver;
                if (reactorObservers.Contains(observer))
                {
                    observer.HandleReactorDispose();
                    reactorObservers.Remove(observer);
                }
                if (receivers.Contains(sender as ISystemMessageReceiver))
                {
                    receivers.Remove(sender as ISystemMessageReceiver);
                }
            }
        }

        private void DisposeReplySetManager()
        {
            if (replySetManager == null)
            {
                return;
            }
            replySetManager.Dispose();
        }

        /// <summary>
        /// Only handlers that implement IDisposable are disposed.
        /// </summary>
        private void DisposeOutgoingHandler()
        {
            if (outgoingHandler == null)
            {
                return;
            }
            if (outgoingHandler is IDisposable)
            {
                (outgoingHandler as IDisposable).Dispose();
            }
        }

        /// <summary>
        /// Detaches this reactor as consumer before disposing the queue.
        /// </summary>
        private void DisposeByteArrayQueues()
        {
            if (byteArraySystemMessageBlockingCollection == null)
            {
                return;
            }

            this.byteArraySystemMessageBlockingCollection.RemoveHandler(this);
            this.byteArraySystemMessageBlockingCollection.Dispose();
        }

        /// <summary>
        /// Observers are notified in the order they were added when the reactor is disposed.
        /// </summary>
        public void AddObserver(IReactorObserver o)
        {
            reactorObservers.Add(o);
        }

        /// <summary>
        /// Logger shared by all instances, taken from the logging helper for this type.
        /// </summary>
        private static ILogger<ReactorManager> Log
        {
            get { return BelridorLogging<ReactorManager>.Log; }
        }
    }
}
