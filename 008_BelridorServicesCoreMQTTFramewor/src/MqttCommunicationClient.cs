/*
 * Connects to a processor through an MQTT broker over websockets and turns broker traffic into
 * events for its consumer. The public constructor hands connecting, subscribing and publishing to
 * the strategy, then runs a handshake: it publishes a connect envelope and waits for the reply.
 * Incoming publishes are decoded as UTF-8 and queued by the strategy, then drained by a background
 * loop. That loop filters them by session id, raises MqttResponseReceived for every valid
 * envelope, and raises ResponseReceived only for envelopes that carry a payload. The connection
 * closes on a failure message, a broker disconnect, Dispose, or two minutes after the last publish
 * not reported as failed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Mqtt;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// This is the main class which exposes all the MQTT functionality to the consumer.
    /// </summary>
    [BelridorLogging]
    public sealed class MqttCommunicationClient : IMqttCommunicationClient, ICommunicationClient
    {
        /// <summary>
        /// Cancels the reading of responses from the response queue.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Background loop started once the broker accepts the connection; Dispose cancels it and
        /// then waits for it.
        /// </summary>
        private Task readResponseFromQueueTask;
        /// <summary>
        /// Set even when Dispose runs from the finalizer, so a later Dispose call skips all
        /// cleanup.
        /// </summary>
        private bool disposed;
        private readonly IMqttCommunicationClientStrategy strategy;
        /// <summary>
        /// Timeout in whole seconds, passed to the broker connect options; it equals Timeout below,
        /// which is in milliseconds (25 × 1000 = 25000).
        /// </summary>
        public const ushort TimeoutInSeconds = 25;
        /// <summary>
        /// Milliseconds used for the client's publish, connect and subscribe timeouts and for the
        /// handshake wait.
        /// </summary>
        public const int Timeout = 25000;
        #region Events

        /// <summary>
        /// Raised with the serialized payload of a valid envelope, and only when that payload is
        /// not empty or whitespace.
        /// </summary>
        public event EventHandler<ResponseReceivedEventArgs> ResponseReceived;
        /// <summary>
        /// Raised for every envelope whose session id matches, including control messages with no
        /// payload; the connection helper listens here for the handshake reply.
        /// </summary>
        public event EventHandler<MqttResponseEventArgs> MqttResponseReceived;

        #endregion Events

        #region Constructor
        /// <summary>
        /// Creates instance of MQTT communication client to connect to the Processor using MQTT protocol over websockets.
        /// </summary>
        /// <param name="strategy">The strategy.</param>
        /// <param name="workSequencer">The dispatcher to schedule the request.</param>
        public MqttCommunicationClient(IMqttCommunicationClientStrategy strategy, IWorkSequencer workSequencer, MqttConnectionParameters mQTTConnectionParameters) : this(strategy, workSequencer)

        {
            // Any exception during connection is logged and clears IsConnected, so the constructor
            // does not throw from this block.
            try
            {
                // The handshake starts only when the broker accepts the connection; otherwise no
                // reader loop and no activity timer are started.
                if (ConnectToBroker(mQTTConnectionParameters))
                {
                    OnBrokerConnectionSucceeded(mQTTConnectionParameters);
                }
            }
            catch (Exception e)
            {
                strategy.IsConnected = false;
                Log.LogError(e, "MQTTCommunicationClient | Error while creating MQTTCommunicationClient for processor : {IPAddress}", IPAddress);
            }
        }
        #endregion

        /// <summary>
        /// Runs before the public constructor's body, so the strategy, sequencer and token source
        /// exist before any connection attempt.
        /// </summary>
        private MqttCommunicationClient(IMqttCommunicationClientStrategy strategy, IWorkSequencer workSequencer)
          
        {
            this.strategy = strategy;
            // Without a sequencer, a default one is built on the dispatcher of the thread that
            // creates the client.
            this.sequencer = workSequencer ?? CreateDispatcherWorkSequencer();
            cancellationTokenSource = new CancellationTokenSource();
        }

        // Out of line, so that the constructor compiles where WPF's WindowsBase is absent.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IWorkSequencer CreateDispatcherWorkSequencer() => new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);
        #region Properties

        /// <summary>
        /// Gets the type of the communication client.
        /// </summary>
        /// <returns>The type of the communication client - MQTT</returns>
        public CommunicationClientType CommunicationClientType { get { return CommunicationClientType.MQTTCommunicationClient; } }

        /// <summary>
        /// Gets the connection status.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </returns>
        public bool IsConnected { get { return strategy.IsConnected; } }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        /// <value>The ip address.</value>
        public IPAddress IPAddress => strategy.IPAddress;
        #endregion Properties

        /// <summary>
        /// Sends the specified request to the Processor.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns true if request is sent successfully.</returns>
        public bool SendRequest(LeapCommandRequest request)
        {
            return strategy.SendRequest(request);
        }

        /// <summary>
        /// Publishes the specified message to the topic of the connected bridge.
        /// </summary>
        /// <param name="payload">The payload to be sent.</param>
        /// <returns>Returns true if request is sent successfully.</returns>
        public bool Publish(string payload)
        {
            return strategy.Publish(payload);
        }

        #region Destructor & Dispose

        /// <summary>
        /// Finalizes an instance of the MQTTCommunicationclient class.
        /// </summary>
        ~MqttCommunicationClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the resources being used by the class.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Internal method to Dispose.
        /// </summary>
        /// <param name="disposing">True to dispose</param>
        private void Dispose(bool disposing)
        {
            // When called from the finalizer only the flag is set; the cleanup below runs only on
            // an explicit Dispose.
            if (!disposed && disposing)
            {
                if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
                {
                    // Cancelling first lets the reader loop leave its current wait, so the Wait in
                    // FinishTask below can return.
                    cancellationTokenSource.Cancel();
                }

                Log.LogDebug("MQTTCommunicationClient | Disposing Connection {IPAddress}, {HashCode}", IPAddress, GetHashCode());
                // Detaches the handlers and disconnects before the task is awaited and the client
                // is disposed.
                CloseConnection();
                FinishTask(ref readResponseFromQueueTask);

                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Dispose();
                }

                // Clearing MqttClient makes later CloseConnection and SubscribeForEvents calls
                // skip the client.
                if (strategy.MqttClient != null)
                {
                    strategy.MqttClient.Dispose();
                    strategy.MqttClient = null;
                }

                // Properties cannot be passed by ref, so the timer is copied to a local, closed,
                // and the cleared local written back.
                var connectionActivityTimer = strategy.ConnectionActivityTimer;
                CloseTimer(ref connectionActivityTimer);
                strategy.ConnectionActivityTimer = connectionActivityTimer;
            }

            this.disposed = true;
        }

        #endregion

        private bool ConnectToBroker(MqttConnectionParameters mQTTConnectionParameters)
        {
            return strategy.ConnectToBroker(mQTTConnectionParameters);
        }

        private void OnBrokerConnectionSucceeded(MqttConnectionParameters mQTTConnectionParameters)
        {
            // Set before the handshake because the strategy only publishes while IsConnected is
            // true; without it the connect envelope would never be sent.
            this.strategy.IsConnected = true;
            // The reader loop must run before the handshake, since the connected reply reaches the
            // helper only through this loop and HandleMQTTResponse.
            readResponseFromQueueTask = sequencer.ScheduleBackgroundWork(ReadResponseFromQueue);
            // Handlers are attached before subscribing, so no publish arriving on the response
            // topic is missed.
            SubscribeForEvents();
            SendSubscriptionRequest(mQTTConnectionParameters);

            // The helper listens on MqttResponseReceived only while this block runs; disposing it
            // detaches the listener.
            using (MqttConnectionHelper connectionHelper = new MqttConnectionHelper(this))
            {
                // Both the handshake within Timeout and the version check must succeed; the
                // cancellation token lets Dispose abort the wait.
                if (connectionHelper.Connect(strategy.SessionId, Timeout, cancellationTokenSource.Token) && LeapVersionUpdater.IsVersionUpdated(this, sequencer))
                {
                    // 2 × 60 × 1000 = 120000 ms; the strategy restarts this timer after each
                    // publish not reported as failed, so it fires only after two minutes without
                    // such a publish.
                    strategy.ConnectionActivityTimer = new System.Timers.Timer(2 * 60 * 1000);
                    strategy.ConnectionActivityTimer.Elapsed += ConnectionActivityTimer_Elapsed;
                    strategy.ConnectionActivityTimer.Start();
                    strategy.IsConnected = true;
                }
                else
                {
                    Log.LogDebug("MQTTCommunicationClient | Closing connection - connection failed. IP Address : {IPAddress}", IPAddress);
                    // Closes the broker link and clears IsConnected; no activity timer is created
                    // in this case.
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Removing before adding keeps each handler attached exactly once even if this runs more
        /// than once.
        /// </summary>
        private void SubscribeForEvents()
        {
            if (strategy.MqttClient != null)
            {
                strategy.MqttClient.BrokerDisconnected -= this.CommunicationClient_BrokerDisconnected;
                strategy.MqttClient.PublishArrival -= this.CommunicationClient_PublishArrival;
                strategy.MqttClient.BrokerDisconnected += this.CommunicationClient_BrokerDisconnected;
                strategy.MqttClient.PublishArrival += this.CommunicationClient_PublishArrival;
            }

        }

        private void SendSubscriptionRequest(MqttConnectionParameters mQTTConnectionParameters)
        {
            strategy.SendSubscriptionRequest(mQTTConnectionParameters);
        }

        private void CloseConnection()
        {
            // Cleared first so Publish stops sending while the client is being detached.
            this.strategy.IsConnected = false;

            if (strategy.MqttClient != null)
            {
                // Handlers are removed before Disconnect, so nothing more reaches this instance
                // through them.
                strategy.MqttClient.BrokerDisconnected -= this.CommunicationClient_BrokerDisconnected;
                strategy.MqttClient.PublishArrival -= this.CommunicationClient_PublishArrival;
                strategy.MqttClient.Disconnect();
            }

        }

        /// <summary>
        /// Takes the field by ref so the caller's reference is cleared after the task is disposed.
        /// </summary>
        private void FinishTask(ref Task task)
        {
            if (task != null)
            {
                try
                {
                    // Blocks until the reader loop returns; any exception it ends with is
                    // swallowed.
                    task.Wait();
                }
                catch (Exception)
                {
                    // ignore as it may happen when disposed
                }

                task.Dispose();
                task = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread after two minutes without publish activity; it closes the link
        /// and disposes the timer so it is not reused.
        /// </summary>
        private void ConnectionActivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Log.LogDebug("MQTTCommunicationClient | Closing Connection as there is no activity on client. IP Address : {IPAddress}", IPAddress);
            CloseConnection();
            var connectionActivityTimer = strategy.ConnectionActivityTimer;
            CloseTimer(ref connectionActivityTimer);
            strategy.ConnectionActivityTimer = connectionActivityTimer;
        }

        /// <summary>
        /// Stops, disposes and nulls the timer; a null timer is ignored, so repeated calls have no
        /// effect.
        /// </summary>
        private void CloseTimer(ref Timer timer)
        {
            if(timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        private void CommunicationClient_PublishArrival(object sender, PublishArrivalEventArgs e)
        {
            // An arrival with no payload is dropped; otherwise the bytes are decoded as UTF-8 and
            // queued, and the strategy also drops empty strings.
            byte[] payload = e.GetPayload();
            if (payload != null)
            {
                string stringifiedPayload = Encoding.UTF8.GetString(payload, 0, payload.Length);
                strategy.AddResponseToQueue(stringifiedPayload);
            }
        }

        /// <summary>
        /// Each GetResponse call handles at most one queued message; the loop repeats until Dispose
        /// cancels the token.
        /// </summary>
        private async Task ReadResponseFromQueue()
        {
            try
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    try
                    {
                        Log.LogDebug("MqttCommunicationClient before wait() in ReadResponseFromQueue: thread name {ThreadName}| thread ID {ThreadId}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId);
                        // On cancellation the wait throws, the inner catch logs it, and the loop
                        // condition then ends the loop.
                        await strategy.GetResponse(cancellationTokenSource.Token, OnResponseReceived);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "MQTTCommunicationClient | Error while reading response from queue for processor : {IPAddress}", IPAddress);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "MQTTCommunicationClient | Error while reading response from queue for processor : {IPAddress}", IPAddress);
            }
        }

        private void OnResponseReceived(string response)
        {
            // The lock object is static, so responses are handled one at a time across all client
            // instances in the process.
            lock (responseReceivedLocker)
            {
                WrapDto wrapResponseDTO = WrapDecorator.ParseResponse(response);

                // Envelopes that fail to parse or carry another session id are only logged.
                if (ValidateResponse(wrapResponseDTO))
                {
                    // Control messages are handled before the payload is extracted, so a failure
                    // message closes the connection before ResponseReceived is raised.
                    HandleMQTTResponse(wrapResponseDTO);

                    // Example: a connected envelope has no payload, so GetMessage returns an empty
                    // string and only MqttResponseReceived fires.
                    string mqttMessage = WrapDecorator.GetMessage(wrapResponseDTO);
                    if (!string.IsNullOrWhiteSpace(mqttMessage))
                    {
                        ResponseReceived?.Invoke(this, new ResponseReceivedEventArgs(mqttMessage));
                    }
                }
                else
                {
                    Log.LogDebug("MQTTCommunicationClient | Invalid response received for processor: {IPAddress}", IPAddress);
                }
            }
        }

        private void HandleMQTTResponse(WrapDto wrapResponseDTO)
        {
            // Raised before the failure check, so listeners see failure messages too; the helper
            // uses this to end its wait early.
            MqttResponseReceived?.Invoke(this, new MqttResponseEventArgs(wrapResponseDTO));

            // Disconnect, disconnected, connection_reset and connection_refused all close the link
            // here.
            if (wrapResponseDTO != null && wrapResponseDTO.MessageType.IsConnectionFailed())
            {
                Log.LogDebug("MQTTCommunicationClient | Closing Connection as bridge is disconnected from broker. IP Address : {IPAddress}", IPAddress);
                CloseConnection();
            }
        }

        private bool ValidateResponse(WrapDto wrapDTO)
        {
            // A response is accepted only when its session id equals the one this strategy stamps
            // on its requests.
            return wrapDTO != null && wrapDTO.SessionId == this.strategy.SessionId;
        }

        /// <summary>
        /// Raised when the broker link drops; detaches the handlers and marks the client
        /// disconnected without calling Disconnect.
        /// </summary>
        private void CommunicationClient_BrokerDisconnected(object sender, EventArgs e)
        {
            if (strategy.MqttClient != null)
            {
                strategy.MqttClient.BrokerDisconnected -= this.CommunicationClient_BrokerDisconnected;
                strategy.MqttClient.PublishArrival -= this.CommunicationClient_PublishArrival;
            }

            this.strategy.IsConnected = false;
        }

        private static ILogger<MqttCommunicationClient> Log
        {
            get { return BelridorLogging<MqttCommunicationClient>.Log; }
        }


        /// <summary>
        /// Schedules the reader loop and is passed to the version check.
        /// </summary>
        private readonly IWorkSequencer sequencer;
        private static readonly object responseReceivedLocker = new object();

    }

    /// <summary>
    /// Represent EventArgs to hold MQTT response object
    /// </summary>
    public class MqttResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the parsed envelope as received, including control messages without a payload.
        /// </summary>
        public MqttResponseEventArgs(WrapDto response)
        {
            Response = response;
        }

        public WrapDto Response { get; private set; }
    }
}
