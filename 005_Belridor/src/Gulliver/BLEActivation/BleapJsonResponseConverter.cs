/*
 * Reads a BleapResponseDTO whose body type is named by the Header.MessageBodyType string. Create
 * maps that name to a factory, and the base class then fills the new DTO, its header and its
 * pre-built body from the JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.BLEActivation
{
    public class BleapJsonResponseConverter : BleapJsonConverter<BleapResponseDTO>
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; every current
        /// MessageBodyType member has an entry.
        /// </summary>
        private static Dictionary<MessageBodyType, Func<IBleapObjectDTO>> messageTypeToBodyTypeMap;

        static BleapJsonResponseConverter()
        {
            messageTypeToBodyTypeMap = new Dictionary<MessageBodyType, Func<IBleapObjectDTO>>();
            messageTypeToBodyTypeMap.Add(MessageBodyType.OneProjectDefinition, () => { return new BleapProjectDTO(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.MultipleAreaSummaryDefinition, () => { return new BleapAreaSummaryCollection(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.MultipleZoneDefinition, () => { return new BleapZoneCollection(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.MultipleDeviceDefinition, () => { return new BleapDeviceCollection(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.MultipleLinkNodeDefinition, () => { return new BleapLinkNodeCollection(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.OnePingResponse, () => { return new BleapOnePingResponseDTO(); });
            messageTypeToBodyTypeMap.Add(MessageBodyType.MultipleLinkDefinition, () => { return new BleapLinkCollection(); });
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        protected override BleapResponseDTO Create(Type objectType, JObject jObject)
        {
            // If Header or its MessageBodyType is missing, or the name is not a member (Enum.Parse
            // is case-sensitive), this line throws before any object is built.
            MessageBodyType bodyType = (MessageBodyType)Enum.Parse(typeof(MessageBodyType), jObject["Header"].SelectToken("MessageBodyType").Value<string>());

            if (messageTypeToBodyTypeMap.ContainsKey(bodyType))
            {
                // Each call gets a fresh header and body, so no instances are shared between
                // messages, and population fills an object of the type the header names.
                return new BleapResponseDTO(new BLeapHeader(), messageTypeToBodyTypeMap[bodyType]());
            }

            // Reached only for a member that has no map entry.
            throw new BleapException(bodyType.ToString() + " is not supported!!");
        }
    }
}
