/*
 * Network settings of a logical device: its DNS entries as a string list, plus the nested IPv4
 * properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public  class LogicalNetworkInterfaceDto
    {
        [JsonProperty("dns_properties")]
        public IList<string> DNSProperties { get; set; }

        [JsonProperty("ipv4_properties")]
        public IPv4PropertiesDto IPv4Properties { get; set; }

    }
}
