/*
 * Notification payload pairing a status and the originating request message with optional details
 * such as entity list, code, message, operation and time. TryParse is a generic helper: it
 * deserializes any payload type with the place-first converter and then validates it. It reports
 * failure by returning false and logging, not by throwing.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    #nullable disable
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.PlaceFirstNotification)]
    [BelridorLogging]
    public class NotificationManifestDto : IPlaceFirstMessagePayload
    {
        public StatusCode Status { get; set; }
        public PlaceFirstMessageDto RequestMessage { get; set; }
        public NotificationInformation? NotificationInformation { get; set; }

        /// <summary>
        /// Virtual so subclasses can tighten it; here the only rule is that the originating request
        /// message is present.
        /// </summary>
        public virtual bool Validate()
        {
            return RequestMessage != null;
        }

        public static bool TryParse<T>(string message, out T dto) where T : IPlaceFirstMessagePayload
        {
            bool parseSuccess = false;

            // The out value is reset first, so on an exception the caller gets default(T).
            dto = default(T);
            try
            {
                dto = JsonConvert.DeserializeObject<T>(message, new PlaceFirstMessageConverter());
                // A null result counts as failure. When Validate fails, dto still holds the
                // deserialized object but the method returns false.
                parseSuccess = dto?.Validate() ?? false;
            }
            catch (Exception e)
            {
                // The whole raw message is logged with the target type name, so a failed parse can
                // be traced.
                Log.LogError(e, "Place-First | Could not deserialise notification manifest dto message. Type: {TypeName} Message: {Message}", typeof(T).Name, message);
            }
            return parseSuccess;
        }

        private static ILogger<NotificationManifestDto> Log => BelridorLogging<NotificationManifestDto>.Log;
    }

    [BelridorLogging]
    public class NotificationInformation
    {
        public List<EntityDetail> EntityDetails { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        public Operation Operation { get; set; }
        public DateTime Timestamp { get; set; }

        private static ILogger<NotificationInformation> Log => BelridorLogging<NotificationInformation>.Log;
    }
}
