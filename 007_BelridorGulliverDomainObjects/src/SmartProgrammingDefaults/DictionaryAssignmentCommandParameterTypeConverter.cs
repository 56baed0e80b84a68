/*
 * Reads a JSON object of string pairs into a dictionary keyed by AssignmentCommandParameterType,
 * for the parameter lists in templates. Keys naming the file's quarter-second delay and fade
 * fields are renamed to the enum member names first, and keys that still fail to parse are
 * dropped. This converter only reads; writing is switched off.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    [BelridorLogging]
    internal class DictionaryAssignmentCommandParameterTypeConverter : JsonConverter
    {
        /// <summary>
        /// These are the file's field names and the enum member names they map to; only these two
        /// keys are renamed.
        /// </summary>
        private const string fileDelayField = @"DelayQSec";
        private const string delayParameterName = @"Delay";
        private const string fileFadeField = @"FadeQSec";
        private const string fadeParameterName = @"Fade";

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var jsonDictionary = serializer.Deserialize<IDictionary<string, string>>(reader);

            IDictionary<AssignmentCommandParameterType, string> parsedDictionary =
                new Dictionary<AssignmentCommandParameterType, string>();
            foreach (var entry in jsonDictionary!)
            {
                var commandParameterString = entry.Key;
                if (commandParameterString == fileDelayField)
                {
                    commandParameterString = delayParameterName;
                }
                else if (commandParameterString == fileFadeField)
                {
                    commandParameterString = fadeParameterName;
                }

                // Parsing is case-sensitive. A numeric key such as "2" also parses, as the member
                // with that value.
                if (Enum.TryParse<AssignmentCommandParameterType>(commandParameterString, out var assignmentCommandParameterType))
                {
                    // Add throws ArgumentException if two keys land on one member, for example
                    // when both "DelayQSec" and "Delay" are present.
                    parsedDictionary.Add(assignmentCommandParameterType, entry.Value);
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

        public override bool CanWrite => false;
    }
}
