/*
 * Reads a JSON string as a Guid for template version ids. When the text is not a valid GUID, it
 * logs the error and substitutes Guid.Empty.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    [BelridorLogging]
    internal class GuidConverter : JsonConverter
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var guidString = serializer.Deserialize<string>(reader);

            try
            {
                return Guid.Parse(guidString!);
            }
            catch (FormatException formatException)
            {
                Log.LogError(formatException, "Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults - error deserializing GUID: {Guid}", guidString);
                // The read continues instead of failing the whole template file.
                // IsUsingSmartProgrammingDefault treats an empty id as having no default, so a
                // preset pointing at it is never reported as templated.
                return Guid.Empty;
            }
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => false;
    }
}
