/*
 * Describes one device in a provisioning exchange: its type, thing name, MAC address and the
 * brokers provisioned for it. IsValid requires all three strings to be non-empty and at least one
 * broker to pass ProvisionedBrokerDto.IsValid. Invalid brokers next to a valid one are tolerated.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProvisioningDeviceDto
    {
        [JsonProperty("device_type")]
        public string DeviceType { get; set; }
        [JsonProperty("thing_name")]
        public string ThingName { get; set; }
        [JsonProperty("mac_address")]
        public string MacAddress { get; set; }
        [JsonProperty("provisioned_brokers")]
        public List<ProvisionedBrokerDto> ProvisionedBrokers { get; set; }

        public bool IsValid()
        {
            return (!string.IsNullOrEmpty(this.ThingName)
                       && !string.IsNullOrEmpty(this.MacAddress)
                       && !string.IsNullOrEmpty(this.DeviceType)
                       && this.ProvisionedBrokers != null && this.ProvisionedBrokers.Any(broker => broker.IsValid()));
        }
    }
}
