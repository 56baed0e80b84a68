/*
 * Keeps the client side of a session with a broker: the counter for outgoing packet identifiers,
 * the client's own requests still waiting for an answer, and QoS 2 publishes from the broker that
 * are waiting for their release. Packets enter through ProcessReceivedPacket. Connect
 * acknowledgments and ping responses are handled on the calling thread. Every other packet goes
 * into a BlockingCollection that one background task drains in order, through a second visitor.
 * Each pending request has a deadline, and one one-shot timer is kept aimed at the earliest
 * deadline; when a request expires it is removed and its owner is told it failed. Serialize writes
 * the next identifier and the pending publish and publish-release packets, and Create reads them
 * back in the same order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt
{
    internal class ServerSession : IServerSession, IDisposable
    {
        #region Internal Methods

        /// <summary>
        /// Builds a session and, when a stream is given, restores it from data in the layout
        /// Serialize writes: a ushort next identifier, an int count, then that many packets. With a
        /// null stream the session starts at identifier 1 with nothing pending.
        /// </summary>
        public static ServerSession Create(ICommunicationsManager communicationsManager, Action<PublishControlPacket> publishArrivalAction, Stream stream, Action<IControlPacketWithPacketIdentifier, bool> notificationAction, IClientBehavior clientBehavior)
        {
            // Initialize using defaults
            var tempServerSession = new ServerSession(communicationsManager, publishArrivalAction, clientBehavior);
            // The new session is moved to result only after every read has succeeded. If parsing
            // throws, the finally block disposes the half-built session, which stops its timer and
            // background task, and the exception still reaches the caller.
            ServerSession result = null;
            try
            {
                if (stream is not null)
                {
                    // Create the byte reader
                    StreamByteReader byteReader = new(stream);

                    // Read the next packet identifier
                    if (!byteReader.TryReadUShort(out tempServerSession.nextPacketIdentifier))
                    {
                        result = tempServerSession;
                        tempServerSession = null;
                        return result;
                    }

                    // Read the number if inflight messages
                    if (byteReader.TryReadInt(out int numberOfInflightMessages))
                    {
                        // Read inflight messages
                        ProcessMessages(notificationAction, clientBehavior, tempServerSession, byteReader, numberOfInflightMessages);
                    }
                }

                result = tempServerSession;
                tempServerSession = null;
            }
            finally
            {
                // Clean up
                tempServerSession?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Parses exactly numberOfMessages packets from the reader. A packet is consumed but
        /// dropped if it has no identifier or is not a publish or publish release. Restored
        /// wrappers get a new deadline counted from now by Initialize. When two packets share an
        /// identifier, the later one replaces the earlier. This method does not schedule the timer;
        /// restored entries are first looked at the next time UpdateTimeoutTimer runs.
        /// </summary>
        private static void ProcessMessages(Action<IControlPacketWithPacketIdentifier, bool> notificationAction, IClientBehavior clientBehavior, ServerSession tempServerSession, IByteReader byteReader, int numberOfMessages)
        {
            for (int index = 0; index < numberOfMessages; index++)
            {
                if (ProtocolParser.Parse(byteReader, clientBehavior) is IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier)
                {
                    if (controlPacketWithPacketIdentifier.PacketIdentifier.HasValue)
                    {
                        if (controlPacketWithPacketIdentifier.ControlPacketType.Equals(ControlPacketType.Publish) ||
                            controlPacketWithPacketIdentifier.ControlPacketType.Equals(ControlPacketType.PublishRelease))
                        {
                            var controlPacketWrapper = new ControlPacketWrapper(clientBehavior, controlPacketWithPacketIdentifier, notificationAction);
                            controlPacketWrapper.Initialize();
                            tempServerSession?.clientOriginatedInflightControlPackets.AddOrUpdate(controlPacketWithPacketIdentifier.PacketIdentifier.Value, controlPacketWrapper, (pi, cpw) => controlPacketWrapper);
                        }
                    }
                }
            }
        }

        #endregion

        #region Class Constructors

        /// <summary>
        /// Sets up the queue and both visitors before starting the background task, because the
        /// task loop reads them as soon as it runs.
        /// </summary>
        public ServerSession(ICommunicationsManager communicationsManager, Action<PublishControlPacket> publishArrivalAction, IClientBehavior clientBehavior)
        {
            // Set up communications
            this.communicationsManager = communicationsManager;

            // Set up local members
            this.publishArrivalAction = publishArrivalAction;
            this.clientBehavior = clientBehavior;
            // One token both cancels StartNew and wakes the blocking Take in the task loop, so
            // Dispose can stop the loop.
            cancellationTokenSource = new CancellationTokenSource();
			getNextPacketIdentifierLock = new();

			// Initialize fields
            nextPacketIdentifier = firstTimePacketIdentifierValue;
            clientOriginatedInflightControlPackets = new ConcurrentDictionary<ushort, ControlPacketWrapper>();
            responseControlPacketQueue = new BlockingCollection<IControlPacket>();

            // Used by ProcessReceivedPacket on the caller's thread. A connect acknowledgment is
            // handled right away, so resending and OnConnectionAcknowledgement finish before that
            // call returns. The seven other kinds of packet are only queued for the background
            // task.
            firstPassReceivableControlPacketVisitor = new ReceivableControlPacketVisitor(
                VisitConnectAcknowledgment,
                VisitPingResponse,
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket),
                controlPacket => EnqueueAction(controlPacket));

            // The first two slots are null because connect acknowledgments and ping responses are
            // never queued. The remaining handlers run one at a time on the single background
            // task, in the order packets arrived.
            backgroundTaskReceivableControlPacketVisitor = new ReceivableControlPacketVisitor(
                null,
                null,
                VisitPublish,
                VisitPublishAcknowledgment,
                VisitPublishComplete,
                VisitPublishReceived,
                VisitPublishRelease,
                VisitSubscribeAcknowledgment,
                VisitUnsubscribeAcknowledgment);

            // Take blocks until a packet arrives or the token is cancelled. Any exception leaves
            // the loop and ends the task. That includes the OperationCanceledException thrown when
            // Dispose cancels the token and any exception thrown by a visit handler.
            responseProcessingTask = Task.Factory.StartNew(() => {
                    try
                    {
                        while (true)
                        {
                            responseControlPacketQueue.Take(cancellationTokenSource.Token)?.Accept(backgroundTaskReceivableControlPacketVisitor);
                        }
                    }
                    catch (Exception)
                    {
                        // Nothing to do
                    }
                }, cancellationTokenSource.Token, TaskCreationOptions.None, TaskScheduler.Default);

            // The timer runs ProcessTimeouts on a thread-pool thread, so it can run at the same
            // time as the background task and callers. That is why the shared maps are concurrent
            // dictionaries.
            timeoutTimer = new NotificationTimer(ProcessTimeouts);

            serverOriginatedInflightControlPackets = new ConcurrentDictionary<ushort, IControlPacketWithPacketIdentifier>();

            void EnqueueAction(IControlPacket controlPacket)
            {
                responseControlPacketQueue.Add(controlPacket);
            }
        }

        #endregion

        #region Active Pattern

        #region Public

        #region Properties

        public string Name { get; set; }
        /// <summary>
        /// The pending connect packet lives in its own field, not in the dictionary, so it is added
        /// here as one extra message.
        /// </summary>
        public int NumberOfClientOriginatedInflightMessages => clientOriginatedInflightControlPackets.Count + (inflightConnectControlPacketWrapper is not null ? 1 : 0);
        public int NumberOfServerOriginatedInflightMessages => serverOriginatedInflightControlPackets.Count;
        #endregion

        #region Methods

        /// <summary>
        /// Replaces any connect packet already pending; the old wrapper's notification action is
        /// dropped without being called. Initialize sets the deadline to ConnectTimeout × 1.5
        /// milliseconds from now, and the timer is then re-aimed in case this deadline is now the
        /// earliest.
        /// </summary>
        public void AddInflightPacket(ConnectControlPacket connectControlPacket, Action<ConnectAcknowledgmentControlPacket, bool> notificationAction)
        {
            // Initialize the packet
            connectControlPacket.Validate();

            // Store the packet
            inflightConnectControlPacketWrapper = new ConnectControlPacketWrapper(clientBehavior, connectControlPacket, notificationAction);
            inflightConnectControlPacketWrapper.Initialize();

            // Deal with the timer
            UpdateTimeoutTimer();
        }

        /// <summary>
        /// A packet with no identifier is ignored, so its notification action is never called. If
        /// the identifier is already pending, the new wrapper replaces the old one and the old
        /// notification action is never called. Example: a PublishTimeout of 2000 gives a deadline
        /// 3000 ms from now.
        /// </summary>
        public void AddInflightPacket(IControlPacketWithPacketIdentifier controlPacket, Action<IControlPacketWithPacketIdentifier, bool> notificationAction)
        {
            // Packet must have a packet identifier
            if (controlPacket.PacketIdentifier.HasValue)
            {
                // Initialize the packet
                controlPacket.Validate();

                // Store the packet
                var controlPacketWrapper = new ControlPacketWrapper(clientBehavior, controlPacket, notificationAction);
                controlPacketWrapper.Initialize();
                clientOriginatedInflightControlPackets.AddOrUpdate(controlPacket.PacketIdentifier.Value, controlPacketWrapper, (packetIdentifier, existingControlPacketWrapper) => controlPacketWrapper);

                // Deal with the timer
                UpdateTimeoutTimer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The lock makes the read and the increment one step, so two callers never get the same
        /// value at once. Serialize takes the same lock. The method does not check whether the
        /// value is still in use by a pending request. Example: at 65534 it returns 65534 and moves
        /// to 65535; at 65535 it returns 65535 and moves to 2.
        /// </summary>
        public ushort GetNextPacketIdentifier()
        {
            // Grab and increment to the next packet identifier
            using (getNextPacketIdentifierLock.EnterScope())
            {
                var nextPacketIdentifier = this.nextPacketIdentifier;
                if (this.nextPacketIdentifier == ushort.MaxValue)
                {
                    this.nextPacketIdentifier = wrapAroundPacketIdentifierValue;
                }
                else
                {
                    this.nextPacketIdentifier++;
                }

                return nextPacketIdentifier;
            }
        }

        /// <summary>
        /// A null packet is ignored. Packets other than connect acknowledgment and ping response
        /// are only queued here and are handled later on the background task.
        /// </summary>
        public void ProcessReceivedPacket(IControlPacket controlPacket)
        {
            controlPacket?.Accept(firstPassReceivableControlPacketVisitor);
        }

        /// <summary>
        /// Writes the next identifier under the identifier lock, then the count, then each packet's
        /// data, in the order Create reads them. Only client-originated publish and publish-release
        /// packets are saved. Subscribe and unsubscribe requests, the pending connect packet, and
        /// publishes from the broker waiting for release are not written.
        /// </summary>
        public void Serialize(Stream stream)
        {
            var byteWriter = new StreamByteWriter(stream);

            // Next packet identifier
            using (getNextPacketIdentifierLock.EnterScope())
            {
				byteWriter.Write(nextPacketIdentifier);
			}

			// Inflight messages - only need to keep track of publish and publish release control packets
			var allInflightControlPackets = new List<ControlPacketWrapper>();
            // The matching packets are copied into a list first, sorted by identifier, so that the
            // count written and the packets written come from the same snapshot even if the
            // dictionary changes during the write.
            allInflightControlPackets.AddRange(clientOriginatedInflightControlPackets.Values.Where(cpw => cpw.ControlPacketWithPacketIdentifier.ControlPacketType.Equals(ControlPacketType.Publish) ||
                                                                                                          cpw.ControlPacketWithPacketIdentifier.ControlPacketType.Equals(ControlPacketType.PublishRelease)).OrderBy(cpw => cpw.ControlPacketWithPacketIdentifier.PacketIdentifier));
            IEnumerable<ControlPacketWrapper> inflightMessages = allInflightControlPackets;

            // Write out the number of inflight messages
            byteWriter.Write(inflightMessages.Count());

            // Write out the inflight messages
            foreach (ControlPacketWrapper inflightMessage in inflightMessages)
            {
                inflightMessage.ControlPacketWithPacketIdentifier.WriteData(byteWriter);
            }
        }

        #endregion

        #endregion

        #region Internal

        /// <summary>
        /// Holds a QoS 2 publish from the broker until its release arrives. If the broker sends the
        /// same identifier again, the new packet replaces the stored one, so the arrival action
        /// still runs only once, when the release is handled.
        /// </summary>
        internal void AddInflightServerOriginatedControlPacket(IControlPacketWithPacketIdentifier controlPacket)
        {
            // Packet must have a packet identifier
            if (!controlPacket.PacketIdentifier.HasValue)
            {
                return;
            }

            // Store the packet
            serverOriginatedInflightControlPackets.AddOrUpdate(controlPacket.PacketIdentifier.Value, controlPacket, (packetIdentifier, existingControlPacketWrapper) => controlPacket);
        }

        /// <summary>
        /// Stores a connect wrapper with no notification action, so its acknowledgment still drives
        /// the resend-or-discard step in VisitConnectAcknowledgment but is reported to no one.
        /// Initialize is not called here and the timer is not touched.
        /// </summary>
        internal void SetInflightConnectControlPacket(ConnectControlPacket connectControlPacket)
        {
            // Store the packet
            inflightConnectControlPacketWrapper = new ConnectControlPacketWrapper(clientBehavior, connectControlPacket);
        }

        #endregion

        #region Protected

        /// <summary>
        /// Runs its body once; the disposed flag makes later calls do nothing. The timer is stopped
        /// first so no timeout callback starts during teardown. The token is cancelled so the
        /// background Take throws and the task ends. The method does not wait for the task to
        /// finish.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                timeoutTimer?.Dispose();

                if (responseProcessingTask is not null)
                {
                    // Cancel the response processing task
                    cancellationTokenSource.Cancel();
                }

                cancellationTokenSource?.Dispose();
                responseControlPacketQueue?.Dispose();

                disposed = true;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Removes a broker-originated packet by its identifier. A missing identifier or an unknown
        /// key leaves the map unchanged.
        /// </summary>
        private void DeleteControlPacket(IControlPacketWithPacketIdentifier controlPacket)
        {
            // Packet must have a Packet Identifier
            if (!controlPacket.PacketIdentifier.HasValue)
            {
                return;
            }

            serverOriginatedInflightControlPackets.TryRemove(controlPacket.PacketIdentifier.Value, out _);
        }

        /// <summary>
        /// Callers pass false when they will re-aim the timer once themselves, such as
        /// ProcessTimeouts, whose caller reschedules.
        /// </summary>
        private void DeleteConnectControlPacketWrapper(bool updateTimeoutTimer)
        {
            // Clean up
            inflightConnectControlPacketWrapper = null;

            // Update the timeout timer
            if (updateTimeoutTimer)
            {
                UpdateTimeoutTimer();
            }
        }

        /// <summary>
        /// Chooses the removal by the wrapper's runtime type. Only the two sealed subclasses derive
        /// from the base, so anything that is not a connect wrapper can be cast to
        /// ControlPacketWrapper.
        /// </summary>
        private void DeleteControlPacketWrapper(ControlPacketWrapperBase controlPacketWrapper, bool updateTimeoutTimer)
        {
            if (controlPacketWrapper is ConnectControlPacketWrapper)
            {
                DeleteConnectControlPacketWrapper(updateTimeoutTimer);
            }
            else
            {
                DeleteControlPacketWrapper((ControlPacketWrapper)controlPacketWrapper, updateTimeoutTimer);
            }
        }

        /// <summary>
        /// Removes the entry under this packet's identifier from the client map. The timer is
        /// re-aimed only when asked, so loops can update it once at the end.
        /// </summary>
        private void DeleteControlPacketWrapper(ControlPacketWrapper controlPacketWrapper, bool updateTimeoutTimer)
        {
            // Clean up
            if (controlPacketWrapper.ControlPacketWithPacketIdentifier.PacketIdentifier.HasValue)
            {
                clientOriginatedInflightControlPackets.TryRemove(controlPacketWrapper.ControlPacketWithPacketIdentifier.PacketIdentifier.Value, out _);
            }

            // Update the timeout timer
            if (updateTimeoutTimer)
            {
                UpdateTimeoutTimer();
            }
        }

        private void ExecutePublishArrivalAction(PublishControlPacket publishControlPacket)
        {
            publishArrivalAction?.Invoke(publishControlPacket);
        }

        /// <summary>
        /// The timer fires only once per Start, so after handling expired packets the callback must
        /// re-aim it at the next deadline, or no later timeout would be reported.
        /// </summary>
        private void ProcessTimeouts(object state)
        {
            ProcessTimeouts();
            UpdateTimeoutTimer();
        }

        /// <summary>
        /// Each expired wrapper is removed before its owner is told it failed, so a callback that
        /// checks the pending counts no longer sees it. Removal passes false so the timer is not
        /// re-aimed once for every packet.
        /// </summary>
        private void ProcessTimeouts()
        {
            void processControlPacketWrapper(ControlPacketWrapperBase controlPacketWrapperBase)
            {
                // Clean up
                DeleteControlPacketWrapper(controlPacketWrapperBase, false);

                // Execute the notification action denoting a timeout
                controlPacketWrapperBase.ExecuteUnsuccessfulNotificationAction();
            }

            // Process any ConnectControlPackets that have timed out
            if (inflightConnectControlPacketWrapper is not null && inflightConnectControlPacketWrapper.TimeoutTime <= DateTime.Now)
            {
                processControlPacketWrapper(inflightConnectControlPacketWrapper);
            }

            // Process any ControlPacketWrappers in timeout order that have timed out
            foreach (ControlPacketWrapper controlPacketWrapper in clientOriginatedInflightControlPackets.Values.OrderBy(cpw => cpw.TimeoutTime).Where(cpw => cpw.TimeoutTime <= DateTime.Now).ToList())
            {
                if (controlPacketWrapper.ControlPacketWithPacketIdentifier.PacketIdentifier.HasValue &&
                    clientOriginatedInflightControlPackets.TryRemove(new KeyValuePair<ushort, ControlPacketWrapper>(controlPacketWrapper.ControlPacketWithPacketIdentifier.PacketIdentifier.Value, controlPacketWrapper)))
                {
                    controlPacketWrapper.ExecuteUnsuccessfulNotificationAction();
                }
            }
        }

        /// <summary>
        /// Finds the earliest deadline among the client-originated wrappers and the pending connect
        /// packet. It stops the timer if nothing is pending, handles expiry at once if that
        /// deadline has already passed, and otherwise starts the timer for the time remaining.
        /// Example: a deadline 3 s ahead gives Start(3 s).
        /// </summary>
        private void UpdateTimeoutTimer()
        {
            IEnumerable<ControlPacketWrapperBase> allWrappers = clientOriginatedInflightControlPackets.Values;
            if (inflightConnectControlPacketWrapper is not null)
            {
                // The connect wrapper is not in the dictionary, so it is added to the set of
                // candidates here.
                allWrappers = allWrappers.Union(new ControlPacketWrapperBase[] { inflightConnectControlPacketWrapper });
            }
            ControlPacketWrapperBase controlPacketWrapper = allWrappers.OrderBy(cpw => cpw.TimeoutTime).FirstOrDefault();

            // No packets to monitor, stop the timer
            if (controlPacketWrapper is null)
            {
                timeoutTimer.Stop();
            }
            // The timeout time has passed, handle the timeouts immediateley
            else if (controlPacketWrapper.TimeoutTime <= DateTime.Now)
            {
                ProcessTimeouts();
            }
            // Reschedule the timer for the closest timeout time
            else
            {
                timeoutTimer.Start(controlPacketWrapper.TimeoutTime - DateTime.Now);
            }
        }

        /// <summary>
        /// Runs on the thread that called ProcessReceivedPacket. The connect owner is told of
        /// success first, and its CleanSession flag is read before the wrapper is cleared. Then
        /// each pending publish and publish release is either resent or discarded. With no pending
        /// connect packet the flag stays false, so they are discarded. Subscribe and unsubscribe
        /// requests are left as they are.
        /// </summary>
        private void VisitConnectAcknowledgment(ConnectAcknowledgmentControlPacket connectAcknowledgmentControlPacket)
        {
            bool retryInflightControlPackets = false;

            // Execute any notification actions for the ConnectControlPacket
            if (inflightConnectControlPacketWrapper is not null)
            {
                inflightConnectControlPacketWrapper.ExecuteSuccessfulNotificationAction(connectAcknowledgmentControlPacket);
                retryInflightControlPackets = !inflightConnectControlPacketWrapper.ConnectControlPacket.CleanSession;
                DeleteConnectControlPacketWrapper(true);
            }

            // If the session was not cleaned, resend inflight messages, otherwise discard them
            bool updateTimer = false;
            // ConcurrentDictionary.Values returns a snapshot, so deleting entries inside this loop
            // is allowed. Resending in identifier order keeps the broker seeing them in the order
            // they were numbered.
            foreach (var inflightMessage in clientOriginatedInflightControlPackets.Values.Where(cp => cp.ControlPacket.ControlPacketType.Equals(ControlPacketType.Publish) ||
                                                                                                     cp.ControlPacket.ControlPacketType.Equals(ControlPacketType.PublishRelease)).OrderBy(cpw => cpw.ControlPacketWithPacketIdentifier.PacketIdentifier.GetValueOrDefault()))
            {
                if (retryInflightControlPackets)
                {
                    // The resent packet stays in the dictionary with its original deadline,
                    // because CreateRetryPacket does not recalculate it. Publishes go out as
                    // copies from CloneAsDuplicate; releases go out unchanged.
                    communicationsManager.SendControlPacket(inflightMessage.CreateRetryPacket());
                    updateTimer = true;
                }
                else
                {
                    // On a clean session these entries are dropped without calling their
                    // notification actions.
                    DeleteControlPacketWrapper(inflightMessage, false);
                }
            }

            // Update the timeout timer
            if (updateTimer)
            {
                UpdateTimeoutTimer();
            }

            // Notify the communications manager the connection is complete
            communicationsManager?.OnConnectionAcknowledgement();
        }

        private void VisitPingResponse(PingResponseControlPacket pingResponseControlPacket)
        {
            // Nothing to do but eat the packet
        }

        /// <summary>
        /// QoS 0 runs the arrival action at once. QoS 1 sends the acknowledgment and then runs the
        /// action. QoS 2 sends publish-received and stores the packet, and the action waits for the
        /// matching release. A QoS 1 or 2 publish with no identifier is ignored.
        /// </summary>
        private void VisitPublish(PublishControlPacket publishControlPacket)
        {
            if (publishControlPacket.QualityOfService == QualityOfService.AtMostOnce)
            {
                // Quality of Service 0, just handle the action
                ExecutePublishArrivalAction(publishControlPacket);
            }
            else if (publishControlPacket.PacketIdentifier.HasValue)
            {
                if (publishControlPacket.QualityOfService == QualityOfService.AtLeastOnce)
                {
                    // Quality of Service 1, send back the acknowledgement and execute the action
                    var publishAcknowledgmentControlPacket = PublishAcknowledgmentControlPacket.Create(publishControlPacket, clientBehavior);
                    communicationsManager.SendControlPacket(publishAcknowledgmentControlPacket);
                    ExecutePublishArrivalAction(publishControlPacket);
                }
                else if (publishControlPacket.QualityOfService == QualityOfService.ExactlyOnce)
                {
                    // Quality of Service 2, send back the received packet and store it in the in-flight control packets - execute the action following the Publish Release
                    var publishReceivedControlPacket = PublishReceivedControlPacket.Create(publishControlPacket, clientBehavior);
                    communicationsManager.SendControlPacket(publishReceivedControlPacket);
                    AddInflightServerOriginatedControlPacket(publishControlPacket);
                }
            }
        }

        /// <summary>
        /// An acknowledgment for an identifier that is not pending is ignored. The entry is removed
        /// and the timer re-aimed before the owner is notified, so the callback sees the request as
        /// finished.
        /// </summary>
        private void VisitPublishAcknowledgment(PublishAcknowledgmentControlPacket publishAcknowledgmentControlPacket)
        {
            if (publishAcknowledgmentControlPacket.PacketIdentifier.HasValue)
            {
                // Try to get the inflight control packet in order to remove it
                if (clientOriginatedInflightControlPackets.TryRemove(publishAcknowledgmentControlPacket.PacketIdentifier.Value, out ControlPacketWrapper publishControlPacketWrapper))
                {
                    // Clean up
                    UpdateTimeoutTimer();

                    // Execute the notification action
                    publishControlPacketWrapper.ExecuteSuccessfulNotificationAction(publishAcknowledgmentControlPacket);
                }
            }
        }

        /// <summary>
        /// The entry found here is the publish-release wrapper that VisitPublishReceived put in
        /// place of the original publish, so the notification action it calls is the one the
        /// publish was registered with.
        /// </summary>
        private void VisitPublishComplete(PublishCompleteControlPacket publishCompleteControlPacket)
        {
            if (publishCompleteControlPacket.PacketIdentifier.HasValue)
            {
                // Quality of Service 2, Publish Complete received from server, we're done - execute the action
                if (clientOriginatedInflightControlPackets.TryRemove(publishCompleteControlPacket.PacketIdentifier.Value, out ControlPacketWrapper publishReleaseControlPacketWrapper))
                {
                    // Clean up
                    UpdateTimeoutTimer();

                    // Execute the notification action
                    publishReleaseControlPacketWrapper.ExecuteSuccessfulNotificationAction(publishCompleteControlPacket);
                }
            }
        }

        /// <summary>
        /// The publish wrapper is deleted before the release is added under the same identifier.
        /// Doing it the other way round would delete the release just added. The release takes over
        /// the publish's notification action and gets a new deadline counted from now.
        /// </summary>
        private void VisitPublishReceived(PublishReceivedControlPacket publishReceivedControlPacket)
        {
            if (publishReceivedControlPacket.PacketIdentifier.HasValue)
            {
                // Quality of Service 2, Publish Received from server - start publishing release
                if (clientOriginatedInflightControlPackets.TryRemove(publishReceivedControlPacket.PacketIdentifier.Value, out ControlPacketWrapper publishControlPacketWrapper))
                {
                    var publishReleaseControlPacket = ProtocolFactory.CreatePublishReleaseControlPacket(publishReceivedControlPacket, clientBehavior);
                    communicationsManager.SendControlPacket(publishReleaseControlPacket);
                    AddInflightPacket(publishReleaseControlPacket, publishControlPacketWrapper.NotificationAction);
                }
            }
        }

        /// <summary>
        /// Publish-complete is sent for every release that has an identifier, even when no stored
        /// publish matches it. The arrival action runs only when a stored publish exists, and that
        /// publish is removed first, so a repeated release does not deliver twice.
        /// </summary>
        private void VisitPublishRelease(PublishReleaseControlPacket publishReleaseControlPacket)
        {
            if (publishReleaseControlPacket.PacketIdentifier.HasValue)
            {
                // Quality of Service 2, Publish Release received - send back the complete and execute the action
                var publishCompleteControlPacket = ProtocolFactory.CreatePublishCompleteControlPacket(publishReleaseControlPacket, clientBehavior);
                communicationsManager.SendControlPacket(publishCompleteControlPacket);
                if (serverOriginatedInflightControlPackets.TryGetValue(publishReleaseControlPacket.PacketIdentifier.Value, out IControlPacketWithPacketIdentifier publishControlPacketWrapper))
                {
                    DeleteControlPacket(publishControlPacketWrapper);
                    ExecutePublishArrivalAction((PublishControlPacket)publishControlPacketWrapper);
                }
            }
        }

        /// <summary>
        /// A subscribe acknowledgment for an identifier that is not pending is ignored. The entry
        /// is removed before the notification action is called, so the callback sees the request as
        /// finished.
        /// </summary>
        private void VisitSubscribeAcknowledgment(SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket)
        {
            if (subscribeAcknowledgmentControlPacket.PacketIdentifier.HasValue)
            {
                // Try to get the inflight control packet in order to remove it
                if (clientOriginatedInflightControlPackets.TryRemove(subscribeAcknowledgmentControlPacket.PacketIdentifier.Value, out ControlPacketWrapper subscribeControlPacketWrapper))
                {
                    // Clean up
                    UpdateTimeoutTimer();

                    // Execute the notification action
                    subscribeControlPacketWrapper.ExecuteSuccessfulNotificationAction(subscribeAcknowledgmentControlPacket);
                }
            }
        }

        /// <summary>
        /// Same flow as subscribe acknowledgment: identifiers that are not pending are ignored, and
        /// the entry is removed before its owner is notified.
        /// </summary>
        private void VisitUnsubscribeAcknowledgment(UnsubscribeAcknowledgmentControlPacket unsubscribeAcknowledgmentControlPacket)
        {
            if (unsubscribeAcknowledgmentControlPacket.PacketIdentifier.HasValue)
            {
                // Try to get the inflight control packet in order to remove it
                if (clientOriginatedInflightControlPackets.TryRemove(unsubscribeAcknowledgmentControlPacket.PacketIdentifier.Value, out ControlPacketWrapper unsubscribeControlPacketWrapper))
                {
                    // Clean up
                    UpdateTimeoutTimer();

                    // Execute the notification action
                    unsubscribeControlPacketWrapper.ExecuteSuccessfulNotificationAction(unsubscribeAcknowledgmentControlPacket);
                }
            }
        }

        #endregion

        #endregion

        #region Class Constants

        private const ushort firstTimePacketIdentifierValue = 1;
        /// <summary>
        /// Every configured timeout is stretched by half before it becomes a deadline, for example
        /// 10000 ms becomes 15000 ms.
        /// </summary>
        private const double timeoutTimeMultiplier = 1.5;
        /// <summary>
        /// The value the identifier counter moves to after handing out 65535.
        /// </summary>
        private const ushort wrapAroundPacketIdentifierValue = 2;

        #endregion

        #region Data Members

        private readonly ReceivableControlPacketVisitor backgroundTaskReceivableControlPacketVisitor;
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly IClientBehavior clientBehavior;
        private readonly ICommunicationsManager communicationsManager;
        private bool disposed;
        private readonly ReceivableControlPacketVisitor firstPassReceivableControlPacketVisitor;
        /// <summary>
        /// Holds at most one pending connect packet. It is kept apart from the dictionary because
        /// connect packets have no identifier.
        /// </summary>
        private ConnectControlPacketWrapper inflightConnectControlPacketWrapper;
        /// <summary>
        /// Requests this client sent that are still waiting for an answer, keyed by packet
        /// identifier. Written by callers, the background task and the timer callback.
        /// </summary>
        private readonly ConcurrentDictionary<ushort, ControlPacketWrapper> clientOriginatedInflightControlPackets;
        private readonly Lock getNextPacketIdentifierLock;
        private ushort nextPacketIdentifier;
        private readonly Action<PublishControlPacket> publishArrivalAction;
        private readonly BlockingCollection<IControlPacket> responseControlPacketQueue;
        private readonly Task responseProcessingTask;
        private readonly NotificationTimer timeoutTimer;
        /// <summary>
        /// QoS 2 publishes received from the broker, keyed by identifier, waiting for their
        /// release. They have no deadline and are not saved by Serialize.
        /// </summary>
        private readonly ConcurrentDictionary<ushort, IControlPacketWithPacketIdentifier> serverOriginatedInflightControlPackets;

        #endregion

        #region Nested Classes

        /// <summary>
        /// Pairs a pending packet with its deadline. TimeoutTime keeps its default value until
        /// Initialize calls CalculateTimeoutTime, so every wrapper that is timed must be
        /// initialized before it is stored.
        /// </summary>
        private abstract class ControlPacketWrapperBase
        {
            #region Class Constructors

            protected ControlPacketWrapperBase(IClientBehavior clientBehavior)
            {
                ClientBehavior = clientBehavior;
            }

            #endregion

            #region Active Pattern

            #region Properties

            public abstract IControlPacket ControlPacket { get; }
            public DateTime TimeoutTime { get; protected set; }
            protected IClientBehavior ClientBehavior { get; private set; }

            #endregion

            #region Public

            #region Methods

            public abstract IControlPacket CreateRetryPacket();

            public abstract void ExecuteUnsuccessfulNotificationAction();

            public abstract void CalculateTimeoutTime();

            #endregion


            #region Initialize Methods

            public void Initialize()
            {
                CalculateTimeoutTime();
            }
            #endregion

            #endregion

            #endregion
        }

        private sealed class ConnectControlPacketWrapper : ControlPacketWrapperBase
        {
            #region Class Constructors

            public ConnectControlPacketWrapper(IClientBehavior clientBehavior, ConnectControlPacket connectControlPacket,
                                               Action<ConnectAcknowledgmentControlPacket, bool> notificationAction)
                                               : base(clientBehavior)
            {
                ConnectControlPacket = connectControlPacket;
                NotificationAction = notificationAction;
            }

            public ConnectControlPacketWrapper(IClientBehavior clientBehavior, ConnectControlPacket connectControlPacket)
                : this(clientBehavior, connectControlPacket, null)
            {
            }

            #endregion

            #region Active Pattern

            #region Public

            #region Properties

            public ConnectControlPacket ConnectControlPacket { get; set; }

            public Action<ConnectAcknowledgmentControlPacket, bool> NotificationAction { get; set; }

            public override IControlPacket ControlPacket => ConnectControlPacket;
            #endregion

            #region Methods

            public void ExecuteSuccessfulNotificationAction(ConnectAcknowledgmentControlPacket connectAcknowledgmentControlPacket)
            {
                ExecuteNotificationAction(connectAcknowledgmentControlPacket, true);
            }

            public override IControlPacket CreateRetryPacket()
            {
                return ControlPacket;
            }

            public override void ExecuteUnsuccessfulNotificationAction()
            {
                ExecuteNotificationAction(null, false);
            }

            public override void CalculateTimeoutTime()
            {
                // ConnectTimeout is read as milliseconds and multiplied by 1.5, and the cast to
                // int drops any fraction. Example: 3333 gives 4999.5, which becomes 4999 ms.
                TimeoutTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, (int)(ClientBehavior.ConnectTimeout * timeoutTimeMultiplier));
            }

            #endregion

            #endregion

            #endregion

            #region Private

            #region Methods

            private void ExecuteNotificationAction(ConnectAcknowledgmentControlPacket connectAcknowledgmentControlPacket, bool succeeded)
            {
                NotificationAction?.Invoke(connectAcknowledgmentControlPacket, succeeded);
            }

            #endregion

            #endregion
        }

        private sealed class ControlPacketWrapper : ControlPacketWrapperBase
        {
            #region Class Constructors

            public ControlPacketWrapper(IClientBehavior clientBehavior, IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier,
                                        Action<IControlPacketWithPacketIdentifier, bool> notificationAction)
            : base(clientBehavior)
            {
                ControlPacketWithPacketIdentifier = controlPacketWithPacketIdentifier;
                NotificationAction = notificationAction;
            }
            #endregion

            #region Active Pattern

            #region Public

            #region Properties

            public IControlPacketWithPacketIdentifier ControlPacketWithPacketIdentifier { get; set; }

            public Action<IControlPacketWithPacketIdentifier, bool> NotificationAction { get; set; }

            public override IControlPacket ControlPacket => ControlPacketWithPacketIdentifier;
            #endregion

            #region Methods

            public void ExecuteSuccessfulNotificationAction(IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier)
            {
                ExecuteNotificationAction(controlPacketWithPacketIdentifier, true);
            }

            /// <summary>
            /// Publishes are resent as copies made by CloneAsDuplicate. Every other kind of packet
            /// is returned unchanged and sent again as it is.
            /// </summary>
            public override IControlPacket CreateRetryPacket()
            {
                // Only publish control packets are resent as duplicates
                if (!ControlPacket.ControlPacketType.Equals(ControlPacketType.Publish))
                {
                    return ControlPacket;
                }

                IControlPacket retryPublishControlPacket = ((PublishControlPacket)ControlPacket).CloneAsDuplicate();
                return retryPublishControlPacket;
            }

            public override void ExecuteUnsuccessfulNotificationAction()
            {
                ExecuteNotificationAction(ControlPacketWithPacketIdentifier, false);
            }

            /// <summary>
            /// The visitor picks the configured timeout for the packet's kind, in milliseconds.
            /// Publish, publish-received and publish-release use PublishTimeout; subscribe and
            /// unsubscribe use their own settings. The deadline is now plus that value × 1.5.
            /// Example: a SubscribeTimeout of 4000 gives 6000 ms.
            /// </summary>
            public override void CalculateTimeoutTime()
            {
                int timeoutTime = int.MaxValue;

                ISendableControlPacketVisitor visitor = new SendableControlPacketVisitor
                {
                    PublishControlPacketAction = publishControlPacket => timeoutTime = ClientBehavior.PublishTimeout,
                    PublishReceivedControlPacketAction = publishReceivedControlPacket => timeoutTime = ClientBehavior.PublishTimeout,
                    PublishReleaseControlPacketAction = publishReleaseControlPacket => timeoutTime = ClientBehavior.PublishTimeout,
                    SubscribeControlPacketAction = subscribeControlPacket => timeoutTime = ClientBehavior.SubscribeTimeout,
                    UnsubscribeControlPacketAction = unsubscribeControlPacket => timeoutTime = ClientBehavior.UnsubscribeTimeout
                };
                ControlPacket.Accept(visitor);
                TimeoutTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, (int)(timeoutTime * timeoutTimeMultiplier));
            }
            #endregion

            #endregion

            #endregion

            #region Private

            #region Methods

            private void ExecuteNotificationAction(IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier, bool succeeded)
            {
                NotificationAction?.Invoke(controlPacketWithPacketIdentifier, succeeded);
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Wraps a System.Threading.Timer created with no due time, so it does not fire until Start
        /// is called. Start sets a single due time with no period, which makes every firing
        /// one-shot.
        /// </summary>
        private class NotificationTimer(Action<object> notificationAction) : IDisposable
        {
            #region Active Pattern

            #region Public

            #region Methods

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            public void Start(TimeSpan timeSpan)
            {
                timer.Change(timeSpan, Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                // Passing -1 for both the due time and the period disables the timer without
                // disposing it, so Start can re-arm it later.
                timer.Change(-1, -1);
            }

            #endregion


            #endregion

            #endregion

            #region Protected

            #region Methods

            protected virtual void Dispose(bool disposing)
            {
                if (disposing && !disposed)
                {
                    timer?.Dispose();
                    disposed = true;
                }
            }

            #endregion

            #endregion

            #region Data Members

            private bool disposed;

            /// <summary>
            /// The Invoke method group of the primary-constructor action is converted to a
            /// TimerCallback, so the session's ProcessTimeouts(object) runs on each firing.
            /// </summary>
            private readonly Timer timer = new(notificationAction.Invoke);

            #endregion
        }

        #endregion
    }
}
