/*
 * Builds and converts LAP messages for talking to a bridge device. CreatePublicKeyReadRequest
 * makes a read request for the public key. GetJsonStringWithNewLine turns any LAP object into one
 * CRLF-terminated JSON line, leaving out null members and writing enums as names.
 * SerializeLapResponse parses a received line back into a LapRequestOrResponse.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    /// <summary>
    /// Helper methods for LAP Request construction
    /// </summary>
    public static class LAPHelper
    {
        /// <summary>
        /// These settings are shared by every write. SerializeLapResponse reads with
        /// Newtonsoft.Json defaults instead, which still accept enum names.
        /// </summary>
        private static JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = new List<JsonConverter>
            {
                new StringEnumConverter()
            }
        };

        private const string PublicKeyString = @"/publickey/xmlkeyencipherment";

        /// <summary>
        /// Creates a LAP public key read request
        /// </summary>
        /// <returns>A LAP request object</returns>
        public static LapRequestOrResponse CreatePublicKeyReadRequest()
        {
            // The status code and content type are null, and every call uses a new GUID as the
            // client tag. Written out, the request is
            // {"Header":{"RequestType":"Read","ClientTag":"<guid>","Url":"/publickey/xmlkeyencipherment"}}
            // followed by CRLF, with Body omitted.
            var header = new Header(null, RequestType.Read, System.Guid.NewGuid().ToString(), PublicKeyString, null);
            Body body = null;

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Serialize LAP object to a JSON string with CRLF at the end as required by LAP.
        /// </summary>
        /// <param name="lapRequestOrResponse">Lap request/response object</param>
        /// <returns></returns>
        public static string GetJsonStringWithNewLine(LapRequestOrResponse lapRequestOrResponse)
        {
            return $"{JsonConvert.SerializeObject(lapRequestOrResponse, jsonSerializerSettings)}\r\n";
        }

        /// <summary>
        /// Serializes LAP response data as JSON string
        /// </summary>
        /// <param name="lapResponseString"></param>
        /// <returns></returns>
        public static LapRequestOrResponse SerializeLapResponse(string lapResponseString)
        {
            // Malformed JSON throws JsonReaderException, and members absent from the text stay
            // null.
            return JsonConvert.DeserializeObject<LapRequestOrResponse>(lapResponseString);
        }
    }
}
