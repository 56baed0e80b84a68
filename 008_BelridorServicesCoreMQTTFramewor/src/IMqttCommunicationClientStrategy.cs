/*
 * Defines what the client delegates to its strategy. The client also reads and writes MqttClient,
 * the timer and IsConnected directly, so these properties are state shared between the two
 * objects.
 */
using Belridor.Mqtt;
using Belridor.Services.Core.LAPFramework;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// Represents strategy for a MQTT communication client.
    /// </summary>
   public interface IMqttCommunicationClientStrategy
    {
        string SessionId { get; }
        /// <summary>
        /// Settable so the client can dispose the instance and clear it.
        /// </summary>
        IMqttClient MqttClient { get; set; }

        /// <summary>
        /// Created by the client after the handshake and restarted by the strategy on each publish.
        /// </summary>
        Timer ConnectionActivityTimer { get; set; }

        bool IsConnected { get; set; }

        IPAddress IPAddress { get; }

        bool SendRequest(LeapCommandRequest request);

        bool Publish(string payload);

        bool ConnectToBroker(MqttConnectionParameters mQTTConnectionParameters);

        void SendSubscriptionRequest(MqttConnectionParameters mQTTConnectionParameters);

        void AddResponseToQueue(string payload);

        /// <summary>
        /// Waits for one queued response, passes it to the callback and returns; callers loop to
        /// drain the queue.
        /// </summary>
        Task GetResponse(CancellationToken cancellationToken, Action<string> onResponseReceived);

    }
}
