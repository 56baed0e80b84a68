/*
 * A Newtonsoft.Json converter that writes StringConversionEventThirdPartyData as an object holding
 * only its DoorEventData; every other member of the type is left out of the output.
 */
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class StringConversionEventThirdPartyDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Exact type match only, so subclasses are not handled by this converter.
            return objectType == typeof(StringConversionEventThirdPartyData);
        }

        /// <summary>
        /// Reading through this converter is not supported and always throws.
        /// </summary>
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if(value is StringConversionEventThirdPartyData thirdParty)
            {
                serializer.Serialize(writer, new { DoorEventData = thirdParty.DoorEventData });
            }
        }
    }
}
