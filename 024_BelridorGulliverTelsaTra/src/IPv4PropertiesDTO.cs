/*
 * JSON shape of a device's IPv4 setup: the address type, the address, an unsigned subnet prefix
 * and the gateway, all under snake_case keys.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class IPv4PropertiesDto
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("ip")]
        public string IPV4 { get; set; }

        [JsonProperty("subnet_prefix")]
        public uint SubnetPrefixIPV4 { get; set; }

        [JsonProperty("gateway")]
        public string GatewayIPV4 { get; set; }
    }
}
