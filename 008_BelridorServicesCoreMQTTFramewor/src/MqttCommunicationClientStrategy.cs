/*
 * Carries out the MQTT side of the client. It builds the websocket broker URI, connects with a
 * last-will disconnect envelope, subscribes to the response topic and publishes session-wrapped
 * requests on the request topic. Every envelope carries a session id generated once per instance,
 * and the client compares it against replies. Incoming payloads go into a concurrent queue, and a
 * pending task signals the reader. Enqueue-and-signal and check-and-reset share one lock, so a
 * message cannot be queued while the signal is being cleared.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Mqtt;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// Handles the MQTT protocol.
    /// </summary>
    [BelridorLogging]
    public class MqttCommunicationClientStrategy : IMqttCommunicationClientStrategy
    {
        /// <summary>
        /// A new GUID string per instance, fixed for the instance's lifetime, identifying this
        /// session in both directions.
        /// </summary>
        public string SessionId { get; } = Guid.NewGuid().ToString();

        private const string RelativePathForBroker = "mqtt";
        /// <summary>
        /// At-most-once delivery is used for connect, subscribe and publish alike.
        /// </summary>
        private static readonly QualityOfService QualityOfService = Mqtt.QualityOfService.AtMostOnce;

        /// <summary>
        /// Empty until ConnectToBroker copies the request topic from the parameters; every publish
        /// goes to this topic.
        /// </summary>
        private string requestTopicPrefix = string.Empty;
        /// <summary>
        /// Completed when a response is queued and reset once the queue is drained; the reader
        /// awaits it.
        /// </summary>
        private readonly IPendingTask responseWaitHandle;
        private readonly ConcurrentQueue<string> responseQueue = new ConcurrentQueue<string>();
        private readonly object responseQueueLocker = new object();

        public IMqttClient MqttClient { get; set; }

        public Timer ConnectionActivityTimer { get; set; }

        public bool IsConnected { get; set; }

        public IPAddress IPAddress { get; }

        /// <summary>
        /// Sends the specified request to the processor in regular LEAP format wrapped in MQTT protocol.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns true if the request is sent successfully.</returns>
        public bool SendRequest(LeapCommandRequest request)
        {
            // The request becomes the payload of an envelope with this session id and no message
            // type, then is published like any other payload.
            string serializedMQTTRequest = WrapDecorator.DecorateRequest(SessionId, request);
            return Publish(serializedMQTTRequest);
        }

        public bool Publish(string payload)
        {
            bool? result = null;

            // Nothing is sent while disconnected; the client sets IsConnected before its handshake
            // so the connect envelope gets through.
            if (IsConnected)
            {
                try
                {
                    Log.LogDebug("MQTTCommunicationClient | Sending request : ({Payload}) to processor | IP Address : {IPAddress}", payload, IPAddress);
                    result = MqttClient != null ? MqttClient.PublishAndWaitForResponse(requestTopicPrefix, QualityOfService, payload) : false;
                    // Any result other than false counts as activity and restarts the idle timer.
                    if (result != false)
                    {
                        OnConnectionActivity();
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e, "MQTTCommunicationClient | Error in sending request : ({Payload}) to processor | IP Address: {IPAddress}", payload, IPAddress);
                    result = false;
                }
            }

            return result != false;
        }

        /// <summary>
        /// Creates instance of <see cref="MqttCommunicationClientStrategy" />.
        /// </summary>
        public MqttCommunicationClientStrategy(IPAddress ipAddress, IWorkSequencer sequencer)
        {
            IPAddress = ipAddress;
            responseWaitHandle = sequencer.CreatePendingTask();
        }

        private string GetLastWillMessage()
        {
            return WrapDecorator.DecorateRequest(SessionId, MessageType.Disconnect);
        }

        public bool ConnectToBroker(MqttConnectionParameters mQTTConnectionParameters)
        {
            if (mQTTConnectionParameters == null)
            {
                return false;
            }

            bool isBrokerConnectionSuccessful = false;
            // Stored before the client is created so that every later publish uses this topic.
            requestTopicPrefix = mQTTConnectionParameters.RequestTopic;
            UriBuilder uriBuilder = new UriBuilder()
            {
                Scheme = mQTTConnectionParameters.Scheme,
                Host = mQTTConnectionParameters.HostName,
                Port = mQTTConnectionParameters.Port,
                Path = RelativePathForBroker
            };

            MqttClient = MqttClientFactory.CreateWebSocketMqttClient(uriBuilder.Uri);
            if (MqttClient != null)
            {
                // The last-will message is a disconnect envelope with this session id, not
                // retained; under MQTT the broker publishes it if the link drops without a clean
                // disconnect.
                IConnectOptions connectOptions = MqttClientFactory.CreateConnectOptions(
                   clientIdentifier: mQTTConnectionParameters.ClientIdentifier,
                   userName: mQTTConnectionParameters.Username,
                   password: mQTTConnectionParameters.Password,
                   keepAliveTime: MqttCommunicationClient.TimeoutInSeconds,
                   mQTTConnectionParameters.RequestTopic,
                   willQualityOfService: QualityOfService,
                   willMessage: GetLastWillMessage(),
                   willRetain: false);

                // Applied before Connect so that the connect timeout is in effect for this call.
                SetProtocolBehaviour();

                // Any return code other than ConnectionAccepted is logged and reported as failure.
                if (MqttClient.Connect(connectOptions) == ConnectReturnCode.ConnectionAccepted)
                {
                    isBrokerConnectionSuccessful = true;
                }
                else
                {
                    Log.LogDebug("MQTTCommunicationClient | Error while connecting to the IOT broker for processor : {IPAddress}", IPAddress);
                }
            }
            else
            {
                Log.LogDebug("MQTTCommunicationClient | Error while creating MQTT Client for processor : {IPAddress}", IPAddress);
            }

            return isBrokerConnectionSuccessful;
        }

        public void SendSubscriptionRequest(MqttConnectionParameters mQTTConnectionParameters)
        {
            if (mQTTConnectionParameters == null)
            {
                return;
            }

            // Waits for the subscribe acknowledgement; a null client skips the call.
            MqttClient?.SubscribeAndWaitForResponse(mQTTConnectionParameters.ResponseTopic, QualityOfService);
        }

        private void SetProtocolBehaviour()
        {
            if (MqttClient == null)
            {
                return;
            }

            // All three operation timeouts use 25000 ms.
            MqttClient.ClientBehavior.PublishTimeout = MqttCommunicationClient.Timeout;
            MqttClient.ClientBehavior.ConnectTimeout = MqttCommunicationClient.Timeout;
            MqttClient.ClientBehavior.SubscribeTimeout = MqttCommunicationClient.Timeout;
            // Allows client identifiers outside the standard character set and length.
            MqttClient.ClientBehavior.AllowNonstandardCharactersInClientIdentifier = true;
            MqttClient.ClientBehavior.AllowMoreThanStandardNumberOfBytesInClientIdentifier = true;
        }

        private void OnConnectionActivity()
        {
            // Stop then Start restarts the countdown from the full interval; before the handshake
            // the timer is null and nothing happens.
            if (ConnectionActivityTimer != null)
            {
                ConnectionActivityTimer.Stop();
                ConnectionActivityTimer.Start();
            }
        }

        /// <summary>
        /// Adds to response queue.
        /// </summary>
        /// <param name="payload">Payload to be added to queue.</param>
        public void AddResponseToQueue(string payload)
        {
            // Null or empty payloads are dropped without signalling the reader.
            if (!string.IsNullOrEmpty(payload))
            {
                Log.LogInformation("MQTTCommunicationClient | Response received from server {IPAddress}: {Payload}", IPAddress, payload);

                // Enqueue and Complete happen under the lock GetResponse uses for its empty check,
                // so the signal cannot be reset just after a new item arrives.
                lock (responseQueueLocker)
                {
                    this.responseQueue.Enqueue(payload);
                    responseWaitHandle.Complete();
                }
            }
        }

        /// <summary>
        /// Get the responses in the queue.
        /// </summary>
        public async Task GetResponse(CancellationToken cancellationToken, Action<string> onResponseReceived)
        {
            // Throws when the token is cancelled; otherwise returns once a response has been
            // queued.
            await responseWaitHandle.Task.WaitAsync(cancellationToken);

            // Only one response is taken per call, and the callback runs outside the lock.
            if (responseQueue.TryDequeue(out string response) && !string.IsNullOrEmpty(response))
            {
                onResponseReceived.Invoke(response);
            }

            // If messages remain, the handle stays completed and the next call returns at once;
            // for example, two queued items take two calls before Reset.
            lock (responseQueueLocker)
            {
                // Check if queue is empty
                if (responseQueue.IsEmpty)
                {
                    Log.LogDebug("MqttCommunicationClient before Reset() in ReadResponseFromQueue: thread name {ThreadName} | thread ID {ThreadId}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId);
                    responseWaitHandle.Reset();
                }
            }
        }


        private static ILogger<MqttCommunicationClientStrategy> Log
        {
            get { return BelridorLogging<MqttCommunicationClientStrategy>.Log; }
        }
    }
}
