/*
 * A Newtonsoft.Json converter that reads a JSON object with string keys and returns a dictionary
 * keyed by ProductType. It only reads: CanWrite is false, so serialization does not use it.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects;

internal class NloDictionaryProductTypeConverter : JsonConverter
{
	public override bool CanWrite => false;

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		IDictionary<string, List<AvailableNloTemplates>> dictionary = serializer.Deserialize<IDictionary<string, List<AvailableNloTemplates>>>(reader);
		IDictionary<ProductType, List<AvailableNloTemplates>> dictionary2 = new Dictionary<ProductType, List<AvailableNloTemplates>>();
		foreach (KeyValuePair<string, List<AvailableNloTemplates>> item in dictionary)
		{
			// Keys that don't parse are dropped without error. Enum.TryParse also accepts numeric
			// strings, and two keys that parse to the same value make Add throw ArgumentException.
			if (Enum.TryParse<ProductType>(item.Key, out var result))
			{
				dictionary2.Add(result, item.Value);
			}
		}
		return dictionary2;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		throw new NotImplementedException();
	}

	public override bool CanConvert(Type objectType)
	{
		return typeof(IDictionary<string, string>).IsAssignableFrom(objectType);
	}
}
