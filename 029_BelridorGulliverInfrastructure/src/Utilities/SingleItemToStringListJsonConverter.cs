/*
 * Stores a value of type T as a one-element JSON array of strings: 5 is written as ["5"], and
 * reading takes the first element's text and deserializes it back into T.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class SingleItemToStringListJsonConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            T? obj = default(T);
            // A token with no children, such as an empty array or a bare scalar, returns
            // default(T); deserialization errors are swallowed and also give default(T).
            if (token.Any())
            {
                try
                {
                    obj = typeof(T) == typeof(string)
                        ? (T?)(object?)token.FirstOrDefault()?.ToString()
                        : JsonConvert.DeserializeObject<T>(token.FirstOrDefault().ToString());
                }
                catch (Exception)
                {
                }
            }
            return obj;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            JToken t = JValue.CreateNull();
            if (value != null)
            {
                t = JToken.FromObject(new List<string>() { JToken.FromObject(value).ToString() }); ;
            }
            t.WriteTo(writer);
        }
    }
}
