/*
 * Json.NET converter that stores a collection as a JSON array of strings, each string being one
 * element's own JSON. WriteJson turns every element into JSON text and writes the texts as an
 * array, and ReadJson walks the array and parses each string back into T. Elements that fail to
 * parse are logged and skipped, so the list read back can be shorter than the one written.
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
    /// Custom Converter to Serialize the list of items as List of string
    /// </summary>
    [BelridorLogging]
    public class ListItemToStringListJsonConverter<T> : JsonConverter
    {
        private static ILogger<ListItemToStringListJsonConverter<T>> Log => BelridorLogging<ListItemToStringListJsonConverter<T>>.Log;

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        /// <summary>
        /// Reads the list of items from a list of strings
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {

            JToken jsonResponse = JToken.Load(reader);
            List<T> listOfItems = new List<T>();
            // For a string token, ToString yields its unquoted text, which is the element JSON
            // parsed on the next line.
            foreach (JToken response in jsonResponse)
            {
                try
                {
                    listOfItems.Add(JsonConvert.DeserializeObject<T>(response.ToString()));
                }
                catch
                {
                    Log.LogInformation("Unable to Deserialize the object {Item}", response);
                }
            }

            return listOfItems;
        }

        /// <summary>
        /// Writes the Json in list of string format to Json writer
        /// </summary>
        public override void WriteJson(JsonWriter writer, object values, JsonSerializer serializer)
        {
            List<string> listOfItems = new List<string>();
            // Covariance applies only to reference types, so a List<int> is not
            // IEnumerable<object> and takes the else branch, becoming one string that holds the
            // whole array.
            if (values is IEnumerable<object> valueList)
            {
                foreach (var value in valueList)
                {
                    listOfItems.Add(JToken.FromObject(value).ToString());
                }
            }
            else
            {
                listOfItems.Add(JToken.FromObject(values).ToString());
            }


            JToken.FromObject(listOfItems).WriteTo(writer);
        }
    }
}
