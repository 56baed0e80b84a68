/*
 * Describes the shape of the bundled natural-show template JSON: the root maps product types to
 * template sets, and each set holds a list of basic show templates. The converter below reads a
 * string-keyed dictionary of template-set lists and rebuilds it keyed by the ProductType enum,
 * keeping only keys that parse as a ProductType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Newtonsoft.Json;
namespace Belridor.Gulliver.DomainObjects
{
    public class NaturalShowTemplateInformation
    {
        /// <summary>
        /// The loader looks up the configured product type here; a product with no entry
        /// contributes no templates from the file.
        /// </summary>
        public Dictionary<ProductType, AvailableTemplates> Templates { get; set; } = null!;
    }
    public class AvailableTemplates
    {
        public List<BasicNaturalShowTemplate> BasicShows { get; set; } = null!;
    }
    // Converter is used to deserialize a dictionary with ProductType in the
    // json, and convert to a dictionary keyed by ProductType.
    internal class DictionaryProductTypeConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            //deserialize dictionary from jsonReader into a standard dictionary
            IDictionary<string, List<AvailableTemplates>> dictionaryObject = serializer.Deserialize<IDictionary<string, List<AvailableTemplates>>>(reader)!;

            //return converted dictionary
            IDictionary<ProductType, List<AvailableTemplates>> returnDictionary = new Dictionary<ProductType, List<AvailableTemplates>>();
            foreach (KeyValuePair<string, List<AvailableTemplates>> keyValuePair in dictionaryObject)
            {
                ProductType convertedString;
                // A key that fails to parse is dropped without error; Enum.TryParse also accepts
                // numeric text, so a key such as "3" is kept as that enum value.
                if (Enum.TryParse<ProductType>(keyValuePair.Key, out convertedString))
                {
                    returnDictionary.Add(convertedString, keyValuePair.Value);
                }
            }
            return returnDictionary;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, string>).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => false;
    }
}
