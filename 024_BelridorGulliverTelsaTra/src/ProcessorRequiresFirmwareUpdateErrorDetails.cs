/*
 * Session error details that carry the affected processors under the JSON key processors.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProcessorRequiresFirmwareUpdateErrorDetails : ISystemSessionError
    {
        [JsonProperty("processors")]
        public ProcessorDescription[] Processors { get; set; }
    }
}
