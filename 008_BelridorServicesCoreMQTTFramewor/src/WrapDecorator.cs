/*
 * Converts between envelopes and JSON text. Outgoing envelopes carry the session id plus either a
 * control message type or a request payload. Incoming text is deserialized into the same shape,
 * and the payload is serialized back to JSON for consumers.
 */
using Belridor.Services.Core.LAPFramework;
using Newtonsoft.Json;

namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// Wrap DTO used for connection activity.
    /// </summary>
    public class WrapDto
    {
        /// <summary>
        /// Gets or sets session id.
        /// </summary>
        [JsonProperty("session_id")]
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets payload.
        /// </summary>
        [JsonProperty("payload")]
        public object Payload { get; set; }

        /// <summary>
        /// Gets or sets message type.
        /// </summary>
        [JsonProperty("message_type")]
        public string MessageType { get; set; }
    }

    /// <summary>
    /// This class used for wrapping response and request with custom message type
    /// for communicating MQTT protocol .
    /// </summary>
    internal static class WrapDecorator
    {
        /// <summary>
        /// Decorates request with custom fields.
        /// </summary>
        /// <param name="sessionId">Session Id.</param>
        /// <param name="messageType">Message type.</param>
        /// <returns>Returns request object.</returns>
        internal static string DecorateRequest(string sessionId, string messageType)
        {
            // Control envelopes set a message type and leave the payload null.
            WrapDto requestWrapper = new WrapDto()
            {
                SessionId = sessionId,
                MessageType = messageType
            };

            return JsonParsingHelper.Serialize(requestWrapper);
        } 
        
        /// <summary>
        /// Decorates request with custom fields.
        /// </summary>
        /// <param name="sessionId">Session Id.</param>
        /// <param name="leapRequest">Leap request command.</param>
        /// <returns>Returns request object.</returns>
        internal static string DecorateRequest(string sessionId, LeapCommandRequest leapRequest)
        {
            // Request envelopes carry the request as payload and leave the message type null.
            WrapDto requestWrapper = new WrapDto()
            {
                SessionId = sessionId,
                Payload = leapRequest
            };

            return JsonParsingHelper.Serialize(requestWrapper);
        }

        /// <summary>
        /// Parse the response with wrap response.
        /// </summary>
        /// <param name="mqttResponse">Mqtt response.</param>
        /// <returns>Wrap response.</returns>
        internal static WrapDto ParseResponse(string mqttResponse)
        {
            // Returns whatever the helper deserializes; the client treats a null result as
            // invalid.
            return JsonParsingHelper.Deserialize<WrapDto>(mqttResponse);
        }

        /// <summary>
        /// Get the LEAP message from wrap response.
        /// </summary>
        /// <param name="wrapDTO">Wrap dto</param>
        /// <returns>Returns LEAP message.</returns>
        internal static string GetMessage(WrapDto wrapDTO)
        {
            if (wrapDTO != null && wrapDTO.Payload != null)
            {
                // The payload was read as a plain object, so it is serialized back to JSON text
                // for the ResponseReceived event.
                return JsonParsingHelper.Serialize(wrapDTO.Payload);
            }

            // An empty string tells the client not to raise ResponseReceived.
            return string.Empty;
        }
    }
}
