/*
 * Converts between JSON and objects with the shared LocalAssociationProtocolHelper settings;
 * serialized text ends with CRLF.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class JsonParsingHelper
    {
        public static T Deserialize<T>(string jsonString)
        {
            // Null or empty input returns default(T), which is null for reference types, without
            // parsing.
            T deserializedReceivedObject = default(T);
            if (!string.IsNullOrEmpty(jsonString))
            {
                deserializedReceivedObject = JsonConvert.DeserializeObject<T>(jsonString, LocalAssociationProtocolHelper.JsonSerializerSettings);
            }
            return deserializedReceivedObject;
        }

        public static string Serialize(object objectToSerialize)
        {
            return $"{JsonConvert.SerializeObject(objectToSerialize, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";
        }
    }
}
