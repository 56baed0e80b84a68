/*
 * Reads a JSON object keyed by project type names into a dictionary of template lists keyed by
 * ProjectType. The lists pass through unchanged, and writing is switched off.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    [BelridorLogging]
    internal class DictionaryProjectTypeConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var jsonDictionary = serializer.Deserialize<IDictionary<string, List<SmartProgrammingDefaultTemplate>>>(reader);

            IDictionary<ProjectType, List<SmartProgrammingDefaultTemplate>> parsedDictionary =
                new Dictionary<ProjectType, List<SmartProgrammingDefaultTemplate>>();
            foreach (var entry in jsonDictionary!)
            {
                // Keys that do not parse as a ProjectType (case-sensitive) are dropped along with
                // their templates. Two keys naming the same type make Add throw.
                if (Enum.TryParse<ProjectType>(entry.Key, out var projectType))
                {
                    parsedDictionary.Add(projectType, entry.Value);
                }
            }

            return parsedDictionary;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, string>).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// With CanWrite false, the serializer never calls WriteJson, so its exception is not
        /// reached during serialization.
        /// </summary>
        public override bool CanWrite => false;
    }
}
