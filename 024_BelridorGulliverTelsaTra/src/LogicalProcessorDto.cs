/*
 * Wraps one logical device under the JSON key logical_device.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogicalProcessorDto
    {
        [JsonProperty("logical_device")]
        public LogicalDeviceDto LogicalDevice { get; set; }
    }
}
