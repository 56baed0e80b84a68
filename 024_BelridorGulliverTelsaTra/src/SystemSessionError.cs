/*
 * Generic session error reply: an error_type string plus details, deserialized into whichever
 * ISystemSessionError type the caller picks as T.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SystemSessionError<T>  where T : ISystemSessionError
    {
        [JsonProperty("error_type")]
        public string ErrorType { get; set; }

        [JsonProperty("error_details")]
        public T ErrorDetails { get; set; }
    }
}
