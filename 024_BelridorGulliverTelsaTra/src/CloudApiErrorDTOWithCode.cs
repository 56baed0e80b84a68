/*
 * Deserialization target for cloud error replies, holding a message plus two separate code fields.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// This is a helper DTO to aid with deserialization of error responses. This has error code suffixed to it.
    /// </summary>
    public class CloudApiErrorDTOWithCode
    {
        /// <summary>
        /// Code and Error_Code are filled from different JSON keys, so either can be null while the
        /// other is set.
        /// </summary>
        public string Code { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Instead of error code we have started having the error code prefixed in the error message. This is the new convention from their side, this way its easy to display the error to the customer.
        /// </summary>
        [JsonProperty("error_code")]
        public string Error_Code { get; set; }
    }
}
