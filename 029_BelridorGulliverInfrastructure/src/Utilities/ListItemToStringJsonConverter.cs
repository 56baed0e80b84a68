/*
 * Json.NET converter that stores a List<T> as one JSON string holding the list's own JSON, so the
 * value is encoded twice. WriteJson serializes the value to text and writes that text as a string
 * token, and ReadJson takes the string token's text and parses it back into a List<T>. Either
 * direction logs a failure and falls back to an empty result instead of throwing.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Custom Converter to Serialize the list of items as string
    /// </summary>
    [BelridorLogging]
    public class ListItemToStringJsonConverter<T> : JsonConverter
    {
        private static ILogger<ListItemToStringJsonConverter<T>> Log => BelridorLogging<ListItemToStringJsonConverter<T>>.Log;

        public override bool CanConvert(Type objectType)
        {
            // Accepts every type, so which properties use it depends only on where it is attached.
            return true;
        }

        /// <summary>
        /// Reads the list of items from its string form
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            List<T> listOfItems = new List<T>();
            try
            {
                // The reader sits on the string token, so Value is the inner JSON text; for
                // example the string "[1,2]" becomes a List<int> holding 1 and 2, and text that
                // fails to parse leaves the empty list returned.
                listOfItems = JsonConvert.DeserializeObject<List<T>>(reader.Value.ToString());
            }
            catch
            {
                Log.LogInformation("Unable to Deserialize the object {Value}", reader.Value?.ToString());
            }

            return listOfItems;
        }

        /// <summary>
        /// Writes the Json in string format to Json writer
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string listOfItems = string.Empty;

            try
            {
                // A list [1,2] serializes to the text [1,2], which the last line writes as the
                // JSON string "[1,2]"; if serialization fails an empty string is written instead.
                listOfItems = JsonConvert.SerializeObject(value);
            }
            catch
            {
                Log.LogInformation("Unable to serialize the object {Value}", value.ToString());
            }


            JToken.FromObject(listOfItems).WriteTo(writer);
        }
    }
}
