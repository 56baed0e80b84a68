/*
 * JSON shape of a device's IPL settings: a multicast address string and an unsigned processor id.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class IPLSettingsDto
    {
        [JsonProperty("multicast_address")]
        public string MulticastAddress { get; set; }

        [JsonProperty("ipl_processor_id")]
        public uint IPLProcessorID { get; set; }
    }
}
