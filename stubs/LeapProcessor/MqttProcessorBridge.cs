/*
 * Stand-in for a processor's bridge to a cloud MQTT broker, which cannot be had here. It connects
 * to a broker (here Debian's mosquitto), listens on the request topic and answers on the response
 * topic with the session envelope: {"session_id", "message_type"} for the handshake ("connect" is
 * answered "connected", or "connection_refused" when the bridge is set to refuse) and
 * {"session_id", "payload"} for a LEAP request, whose answer comes from the LeapResponder.
 * A "disconnect" (the client's last will) ends the session.
 */
using System.Collections.Concurrent;
using System.Text;
using Belridor.Mqtt;
using Newtonsoft.Json.Linq;

namespace LeapProcessor
{
    public sealed class MqttProcessorBridge : IDisposable
    {
        private readonly IMqttClient client;
        private readonly string responseTopic;
        private readonly ConcurrentDictionary<string, bool> sessions = new();

        public MqttProcessorBridge(string host, int port, string requestTopic, string responseTopic, LeapResponder responder)
        {
            Responder = responder;
            this.responseTopic = responseTopic;
            client = MqttClientFactory.CreateTcpMqttClient(host, port);
            client.PublishArrival += OnPublishArrival;
            if (client.Connect(MqttClientFactory.CreateConnectOptions("bridge" + responder.SerialNumber)) != ConnectReturnCode.ConnectionAccepted)
            {
                throw new InvalidOperationException($"The broker at {host}:{port} refused the bridge");
            }

            client.SubscribeAndWaitForResponse(requestTopic, QualityOfService.AtMostOnce);
        }

        public LeapResponder Responder { get; }

        /// <summary>When set, a "connect" is answered "connection_refused".</summary>
        public bool RefuseSessions { get; set; }

        /// <summary>Sessions that said "connect" and have not said "disconnect".</summary>
        public ICollection<string> OpenSessions => sessions.Keys;

        private void OnPublishArrival(object sender, PublishArrivalEventArgs arrival)
        {
            byte[] payload = arrival?.GetPayload();
            if (payload == null)
            {
                return;
            }

            JObject envelope = JObject.Parse(Encoding.UTF8.GetString(payload));
            string sessionId = (string)envelope["session_id"];
            var answer = new JObject { ["session_id"] = sessionId };
            switch ((string)envelope["message_type"])
            {
                case "connect":
                    answer["message_type"] = RefuseSessions ? "connection_refused" : "connected";
                    if (!RefuseSessions)
                    {
                        sessions[sessionId] = true;
                    }

                    break;
                case "disconnect":
                    sessions.TryRemove(sessionId, out _);
                    return;
                default:
                    if (envelope["payload"] is not JObject request || !sessions.ContainsKey(sessionId))
                    {
                        return;
                    }

                    answer["payload"] = JObject.Parse(Responder.Answer(request.ToString()));
                    break;
            }

            client.Publish(responseTopic, QualityOfService.AtMostOnce, answer.ToString(Newtonsoft.Json.Formatting.None));
        }

        public void Dispose()
        {
            client.PublishArrival -= OnPublishArrival;
            client.Disconnect();
            client.Dispose();
        }
    }
}
