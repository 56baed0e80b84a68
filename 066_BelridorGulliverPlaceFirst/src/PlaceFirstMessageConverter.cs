/*
 * Reads a place-first message from JSON for PlaceFirstMessageDto.TryParse and
 * NotificationManifestDto.TryParse. The header fields (type, id, timestamp) are read as the DTO
 * declares them. The payload is read as the class the caller names, or else as the class of this
 * assembly whose PlaceFirstMessageType attribute names the message's type; where two classes name
 * one type, the one not marked Obsolete is taken. The requests the program sends the connect-sync
 * service (056) name types of their own: their payloads are the classes that 056's handlers read them
 * as (ConnectSyncPayloads). A type with no payload class leaves the payload null. A message nested in
 * a payload finds its own payload class by its own type. Writing is left to the default serializer.
 */
using System.Reflection;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.PlaceFirst
{
    public class PlaceFirstMessageConverter : JsonConverter
    {
        private readonly Type? payloadType;

        public PlaceFirstMessageConverter(Type? payloadType = null)
        {
            this.payloadType = payloadType;
        }

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(PlaceFirstMessageDto);

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var json = JObject.Load(reader);
            var payload = json["payload"];
            json.Remove("payload");
            var dto = json.ToObject<PlaceFirstMessageDto>()!;

            var type = payloadType ?? FindPayloadType(dto.MessageType);
            if (payload != null && payload.Type != JTokenType.Null && type != null)
            {
                dto.Payload = (IPlaceFirstMessagePayload?)payload.ToObject(type, JsonSerializer.Create(
                    new JsonSerializerSettings { Converters = { new PlaceFirstMessageConverter() } }));
            }
            return dto;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        // The connect-sync service's request types and the payload classes its handlers read them as.
        private static readonly Dictionary<PlaceFirstMessageTypeEnum, Type> ConnectSyncPayloads = new()
        {
            [PlaceFirstMessageTypeEnum.UploadPlaceFirst] = typeof(MessagePayload.SaveArtifactRequestDto),
            [PlaceFirstMessageTypeEnum.UploadTemplateRequest] = typeof(MessagePayload.SaveTemplateRequestDto),
            [PlaceFirstMessageTypeEnum.UploadTemplatedCssRequest] = typeof(MessagePayload.SaveTemplatedSystemRequestDto),
            [PlaceFirstMessageTypeEnum.DownloadTemplateRequest] = typeof(MessagePayload.OpenTemplateRequestDto),
            [PlaceFirstMessageTypeEnum.DownloadTemplatedCssRequest] = typeof(MessagePayload.OpenTemplatedSystemRequestDto),
            [PlaceFirstMessageTypeEnum.OpenCxfCssLocalRequest] = typeof(MessagePayload.OpenLocalRequestDto),
            [PlaceFirstMessageTypeEnum.ExportPlaces] = typeof(MessagePayload.ExportPlaceRequestDto),
        };

        private static Type? FindPayloadType(string? messageType)
        {
            if (!Enum.TryParse(messageType, out PlaceFirstMessageTypeEnum type))
            {
                return null;
            }
            if (ConnectSyncPayloads.TryGetValue(type, out Type? connectSyncPayload))
            {
                return connectSyncPayload;
            }
            return typeof(PlaceFirstMessageConverter).Assembly.GetTypes()
                .Where(t => typeof(IPlaceFirstMessagePayload).IsAssignableFrom(t)
                            && t.GetCustomAttribute<PlaceFirstMessageTypeAttribute>()?.MessageType == type)
                .OrderBy(t => t.IsDefined(typeof(ObsoleteAttribute)))
                .FirstOrDefault();
        }
    }
}
