/*
 * Newtonsoft converter for string arrays: reading drops null, empty and whitespace-only entries
 * and keeps the rest in order, while writing serializes the array unchanged.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications.Dto;

public class FilteredStringArrayConverter : JsonConverter<string[]>
{
    public override string[] ReadJson(JsonReader reader, Type objectType, string[] existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var items = serializer.Deserialize<string[]>(reader);
        // ["a", " ", null, "b"] reads as ["a", "b"], and a JSON null stays null.
        return items?.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
    }

    public override void WriteJson(JsonWriter writer, string[] value, JsonSerializer serializer)
    {
        serializer.Serialize(writer, value);
    }
}
