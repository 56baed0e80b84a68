/*
 * Models one message exchanged with the web app as JSON with type, id, timestamp and payload
 * fields, and turns raw JSON text into it. TryParse deserializes through
 * PlaceFirstMessageConverter, which can be given the payload type to build, and then runs
 * Validate, which checks the header fields and hands off to the payload's own check.
 * GetMessageType reads only the type field into PlaceFirstMessageTypeEnum, so a caller can learn
 * the message kind before a full parse. Every parse failure is logged with the raw message and
 * reported through the return value, not thrown.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Represents a place first message dto.
    /// </summary>
    [BelridorLogging]
    public class PlaceFirstMessageDto
    {
        #region [Public Methods]

        /// <summary>
        /// Validate the message dto.
        /// </summary>
        /// <returns>True if the message is valid and false if not.</returns>
        public bool Validate()
        {
            // Only the empty string is rejected for MessageType and ID. A message without a
            // payload is valid, while a payload that is present must also pass its own Validate.
            return this.MessageType != string.Empty
                && this.ID != string.Empty
                && (this.Payload == null || this.Payload.Validate());
        }

        /// <summary>
        /// Try to parse a message into this placefirst message dto.
        /// </summary>
        /// <param name="message">The message to process as json.</param>
        /// <param name="dto">The message dto.</param>
        /// <returns>True if the message is valid and false if not.</returns>
        public static bool TryParse(string message, out PlaceFirstMessageDto? dto)
        {
            return TryParse(message, out dto, null);
        }

        /// <summary>
        /// Try to parse a message into this placefirst message dto.
        /// </summary>
        /// <param name="message">The message to process as json.</param>
        /// <param name="dto">The message dto.</param>
        /// <param name="payloadType">The payload type to deserialize to.</param>
        /// <returns>True if the message is valid and false if not.</returns>
        public static bool TryParse(string message, out PlaceFirstMessageDto? dto, Type? payloadType)
        {
            bool success = false;

            // Cleared first so that dto is null whenever deserialization throws or yields null.
            dto = null;

            try
            {
                var tempDto = JsonConvert.DeserializeObject<PlaceFirstMessageDto>(message, new PlaceFirstMessageConverter(payloadType));
                if (tempDto != null)
                {
                    // dto is assigned before validation, so a message that deserializes but fails
                    // Validate returns false with a non-null dto.
                    dto = tempDto;

                    success = dto?.Validate() ?? false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the JSON text or the converter is logged and swallowed, and
                // the method then returns false.
                Log.LogError(ex, "Place-First | Could not deserialise place first message. Message: {Message}", message);
            }

            return success;
        }

        /// <summary>
        /// Try to get the place first message type.
        /// </summary>
        /// <param name="message">The message to process as json.</param>
        /// <returns>The message type.</returns>
        public static PlaceFirstMessageTypeEnum GetMessageType(string message)
        {
            PlaceFirstMessageTypeEnum messageType = PlaceFirstMessageTypeEnum.NotSet;

            try
            {
                JObject json = JObject.Parse(message);
                // The type field must hold an enum member name. A missing field makes the
                // null-forgiving ToString throw and an unknown name makes Enum.Parse throw; both
                // are caught below, so NotSet is returned.
                messageType = (PlaceFirstMessageTypeEnum)Enum.Parse(typeof(PlaceFirstMessageTypeEnum), json["type"]!.ToString());
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-First | Could not deserialise place first message. Message: {Message}", message);
            }

            return messageType;
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Gets or sets the messages type.
        /// </summary>
        [JsonProperty("type")]
        public string? MessageType
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [JsonProperty("id")]
        public string? ID
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        [JsonProperty("timestamp")]
        public string? Timestamp
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the request-type.
        /// </summary>
        [JsonIgnore]
        public PlaceFirstRequestType RequestType
        {
            // Not part of the JSON, so after TryParse it holds its default value until code sets
            // it.
            get; set;
        }

        /// <summary>
        /// Gets or sets the priority-type.
        /// </summary>
        [JsonIgnore]
        public PlaceFirstRequestPriority Priority
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the place first message payload.
        /// </summary>
        [JsonProperty("payload")]
        public IPlaceFirstMessagePayload? Payload
        {
            get; set;
        }

        /// <summary>
        /// Resolved from BelridorLogging on each access rather than stored in a field.
        /// </summary>
        private static ILogger<PlaceFirstMessageDto> Log => BelridorLogging<PlaceFirstMessageDto>.Log;

        #endregion
    }
}
