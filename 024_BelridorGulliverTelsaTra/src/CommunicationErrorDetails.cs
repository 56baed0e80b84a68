/*
 * Communication error details that list the processors involved under the key processors.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class CommunicationErrorDetails : ISystemSessionError
    {
        [JsonProperty("processors")]
        public ProcessorDescription[] Processors { get; set; }
    }
}
